// Stand-in for Unity's SceneManager (UnityEngine.SceneManagement): scenes load and unload on a later frame; content comes from the host.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public static class SceneManager
    {
        private static readonly List<SceneData> _loaded = new List<SceneData>();
        private static readonly List<(int frame, AsyncOperation operation, Action work)> _requests = new List<(int, AsyncOperation, Action)>();
        private static SceneData _active;
        private static SceneData _dontDestroyOnLoad;

        /// <summary>
        /// Only sceneLoaded is raised here; Unity's sceneUnloaded and activeSceneChanged events are
        /// absent from this stub.
        /// </summary>
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static SceneData ActiveSceneData
        {
            get
            {
                if (_active == null)
                {
                    ResetScenes();
                }
                return _active;
            }
        }

        public static Scene GetActiveScene() => new Scene(ActiveSceneData);

        public static bool SetActiveScene(Scene scene)
        {
            if (scene.Data == null || !scene.Data.IsLoaded || scene.Data == _dontDestroyOnLoad)
            {
                return false;
            }
            _active = scene.Data;
            return true;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // Any name is accepted and gives a scene holding only what the host adds, whereas
            // Unity logs an error and returns null for a scene that is not in the build.
            var operation = new AsyncOperation();
            Enqueue(operation, () => Load(sceneName, mode));
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (_loaded.All(s => s.Name != sceneName))
            {
                return null;
            }
            var operation = new AsyncOperation();
            Enqueue(operation, () => Unload(_loaded.FirstOrDefault(s => s.Name == sceneName)));
            return operation;
        }

        internal static void Enqueue(AsyncOperation operation, Action work) => _requests.Add((Time.frameCount, operation, work));

        /// <summary>Completes the requests made on an earlier frame, in order.</summary>
        internal static void CompleteRequests()
        {
            var due = _requests.Where(r => r.frame < Time.frameCount).ToList();
            _requests.RemoveAll(r => r.frame < Time.frameCount);
            foreach (var request in due)
            {
                try
                {
                    request.work();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                request.operation.Complete();
            }
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in _loaded.ToList())
                {
                    Unload(old);
                }
            }
            var scene = new SceneData(sceneName);
            _loaded.Add(scene);
            SceneData previous = _active;
            _active = scene;
            try
            {
                Engine.SceneContent?.Invoke(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (mode == LoadSceneMode.Additive && previous != null && previous.IsLoaded)
            {
                _active = previous;
            }
            try
            {
                sceneLoaded?.Invoke(new Scene(scene), mode);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Unload(SceneData scene)
        {
            if (scene == null || !scene.IsLoaded)
            {
                return;
            }
            foreach (GameObject root in scene.Roots.ToList())
            {
                Lifecycle.DestroyNow(root, true);
            }
            scene.IsLoaded = false;
            _loaded.Remove(scene);
            if (_active == scene)
            {
                _active = _loaded.FirstOrDefault();
                // Unloading the last loaded scene leaves a new empty scene named Untitled active
                // here, whereas Unity refuses to unload the only loaded scene.
                if (_active == null)
                {
                    _active = new SceneData("Untitled");
                    _loaded.Add(_active);
                }
            }
        }

        internal static void MoveToDontDestroyOnLoad(GameObject root)
        {
            if (root.SceneData == null || root.SceneData == _dontDestroyOnLoad)
            {
                return;
            }
            _dontDestroyOnLoad = _dontDestroyOnLoad ?? new SceneData("DontDestroyOnLoad");
            root.SceneData.Roots.Remove(root);
            root.SceneData = _dontDestroyOnLoad;
            _dontDestroyOnLoad.Roots.Add(root);
        }

        /// <summary>One fresh empty active scene; handlers and requests dropped.</summary>
        internal static void ResetScenes()
        {
            _loaded.Clear();
            _requests.Clear();
            sceneLoaded = null;
            _dontDestroyOnLoad = null;
            _active = new SceneData("Main");
            _loaded.Add(_active);
        }
    }
}
