// Stand-in for the Unity player's frame loop (UnityEngine): the host API the Player and the tests drive.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<(Object target, float due, bool endOfFrame)> _destroys = new List<(Object, float, bool)>();
        private static FrameSynchronizationContext _context = new FrameSynchronizationContext();
        private static string _resourcesPath;

        /// <summary>While above zero, new GameObjects are assets (out of every scene).</summary>
        internal static int AssetScope;

        internal static bool InEndOfFrame;

        /// <summary>Folder read by Resources; default Path.Combine(AppContext.BaseDirectory, "Resources").</summary>
        public static string ResourcesPath
        {
            get => _resourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
            set => _resourcesPath = value;
        }

        /// <summary>Called on the frame a scene finishes loading, with that scene active (new GameObjects go into it).</summary>
        public static Action<string> SceneContent { get; set; }

        /// <summary>Live root GameObjects of every loaded scene and of DontDestroyOnLoad, in creation order.</summary>
        public static IEnumerable<GameObject> RootObjects =>
            _objects.Where(g => !g._destroyed && g.transform.parent == null && g.SceneData != null).ToList();

        /// <summary>Destroys every object at once (no callbacks) and starts over with one empty active scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in _objects)
            {
                foreach (Component c in go.Components)
                {
                    c._destroyed = true;
                }
                go._destroyed = true;
            }
            _objects.Clear();
            _destroys.Clear();
            Coroutines.Clear();
            SceneManager.ResetScenes();
            Time.Reset();
            Input.Reset();
            Resources.ClearCache();
            UnityWebRequest.ClearPending();
            EventSystem.ResetCurrent();
            _context = new FrameSynchronizationContext();
            _context.Install();
            PlayerPrefs.Reload();
        }

        /// <summary>One frame in Unity's order with this deltaTime.</summary>
        public static void Frame(float deltaTime)
        {
            _context.Install();
            Time.Advance(deltaTime);
            Input.Latch();
            SceneManager.CompleteRequests();
            RunStarts();
            ForEachLiveBehaviour("Update");
            Coroutines.ResumeAfterUpdate();
            _context.RunPosted();
            UnityWebRequest.CompleteFinished();
            ForEachLiveBehaviour("LateUpdate");
            InEndOfFrame = true;
            Coroutines.ResumeEndOfFrame();
            InEndOfFrame = false;
            RunDestroys();
        }

        /// <summary>Frames of deltaTime until `seconds` of game time have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            float end = Time.time + seconds;
            while (Time.time < end - deltaTime * 0.001f)
            {
                Frame(deltaTime);
            }
        }

        /// <summary>The key reads GetKeyDown (and GetKey) true during the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.QueueKey(key);

        /// <summary>Mouse position and left button state from the next frame on.</summary>
        public static void SetMouse(Vector2 position, bool leftButtonDown) => Input.QueueMouse(position, leftButtonDown);

        /// <summary>Touches seen by Input from the next frame on, until changed.</summary>
        public static void SetTouches(params Touch[] touches) => Input.QueueTouches(touches);

        /// <summary>OnApplicationFocus(bool) on every live enabled component that has it.</summary>
        public static void Focus(bool hasFocus)
        {
            foreach (Component c in LiveComponents())
            {
                if (c is Behaviour b && b.isActiveAndEnabled && Lifecycle.Has(c, "OnApplicationFocus", 1))
                {
                    Lifecycle.Call(c, "OnApplicationFocus", hasFocus);
                }
            }
        }

        /// <summary>OnApplicationQuit on every live component that has it, then PlayerPrefs.Save().</summary>
        public static void Quit()
        {
            foreach (Component c in LiveComponents())
            {
                if (!c._destroyed && Lifecycle.Has(c, "OnApplicationQuit"))
                {
                    Lifecycle.Call(c, "OnApplicationQuit");
                }
            }
            PlayerPrefs.Save();
        }

        internal static void Register(GameObject go)
        {
            _context.InstallIfNone();
            go.SceneData = AssetScope > 0 ? null : SceneManager.ActiveSceneData;
            go.SceneData?.Roots.Add(go);
            _objects.Add(go);
        }

        internal static void Unregister(GameObject go) => _objects.RemoveAll(x => ReferenceEquals(x, go));

        /// <summary>Live (in-scene, not destroyed) objects in creation order, as a snapshot.</summary>
        internal static List<GameObject> LiveObjectsInOrder() => _objects.Where(g => g.IsLive).ToList();

        internal static List<Component> LiveComponents() => LiveObjectsInOrder().SelectMany(g => g.Components).ToList();

        internal static void ScheduleDestroy(Object target, float delay) =>
            _destroys.Add((target, Time.time + delay, delay <= 0f));

        private static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                List<Component> pending = LiveComponents()
                    .Where(c => c is MonoBehaviour mb && mb.Awoken && !mb.Started && mb.isActiveAndEnabled)
                    .ToList();
                if (pending.Count == 0)
                {
                    return;
                }
                foreach (MonoBehaviour mb in pending)
                {
                    if (mb.Started || !mb.isActiveAndEnabled)
                    {
                        continue;
                    }
                    mb.Started = true;
                    if (Lifecycle.Call(mb, "Start") is System.Collections.IEnumerator routine && mb.isActiveAndEnabled)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        private static void ForEachLiveBehaviour(string message)
        {
            foreach (Component c in LiveComponents())
            {
                if (c is MonoBehaviour mb && mb.Started && mb.isActiveAndEnabled && Lifecycle.Has(c, message))
                {
                    Lifecycle.Call(c, message);
                }
            }
        }

        private static void RunDestroys()
        {
            for (int pass = 0; pass < 10 && _destroys.Count > 0; pass++)
            {
                var due = _destroys.Where(d => d.endOfFrame || Time.time >= d.due).ToList();
                if (due.Count == 0)
                {
                    return;
                }
                _destroys.RemoveAll(d => due.Contains(d));
                foreach (var d in due)
                {
                    Lifecycle.DestroyNow(d.target, true);
                }
            }
        }
    }
}
