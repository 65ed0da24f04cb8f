// Stand-in for Unity's Component and Behaviour (UnityEngine): the link to the GameObject and `enabled`.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] private readonly GameObject _gameObject;

        // Lifecycle state kept by the engine.
        [NonSerialized] internal bool Awoken;
        [NonSerialized] internal bool OnEnableCalled;
        [NonSerialized] internal bool Started;

        public Component()
        {
            // The owning GameObject arrives through ComponentFactory.Pending, which
            // ComponentFactory.Create sets just before this constructor runs and which is cleared
            // here, so a component made with new outside that factory has a null gameObject and
            // transform.
            _gameObject = ComponentFactory.Pending;
            ComponentFactory.Pending = null;
        }

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;

        public override string name
        {
            get => _gameObject?.name;
            set => _gameObject.name = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => transform.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (!_destroyed && gameObject != null)
                {
                    Lifecycle.SyncComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && !_destroyed && gameObject.activeInHierarchy;
    }

    /// <summary>Creates a component already linked to its GameObject, running its constructor normally.</summary>
    internal static class ComponentFactory
    {
        [ThreadStatic] internal static GameObject Pending;

        internal static Component Create(Type type, GameObject owner)
        {
            Pending = owner;
            try
            {
                return (Component)Activator.CreateInstance(type, true);
            }
            finally
            {
                Pending = null;
            }
        }
    }
}
