// Stand-in for Unity's Object (UnityEngine): identity, destroyed-is-null, Instantiate, Destroy.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextInstanceId;

        [NonSerialized] private string _name;
        [NonSerialized] private readonly int _instanceId;
        [NonSerialized] internal bool _destroyed;

        public Object()
        {
            // IDs count up from 1 for every object made here, while Unity gives objects created at
            // run time negative instance IDs.
            _instanceId = ++_nextInstanceId;
        }

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        public int GetInstanceID() => _instanceId;

        internal bool IsAlive => !_destroyed;

        public override string ToString() => $"{name} ({GetType().FullName})";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive;
        public override int GetHashCode() => _instanceId;

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x._destroyed;
            bool yNull = y is null || y._destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !(exists is null) && !exists._destroyed;

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);

        /// <summary>The clone keeps the original's local position, rotation and scale under the parent.</summary>
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        /// <summary>Destroyed at the end of this frame (or once t seconds have passed).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj)
            {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
            }
        }

        /// <summary>The first component of that type on a live active object, in creation order.</summary>
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components of live active objects are searched, so asking for GameObject or a
        /// ScriptableObject type gives an empty array here, where Unity returns the loaded objects
        /// of that type.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.LiveObjectsInOrder().Where(g => g.activeInHierarchy).SelectMany(g => g.Components).OfType<T>().ToArray();
    }
}
