// Stand-in for Unity's GameObject (UnityEngine): components, activation, tag, layer, scene.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> Components = new List<Component>();
        [NonSerialized] internal SceneData SceneData;
        [NonSerialized] internal bool IsPlaceholder;
        [NonSerialized] private bool _activeSelf = true;
        [NonSerialized] private Transform _transform;

        public GameObject(string name)
        {
            this.name = name;
            _transform = (Transform)ComponentFactory.Create(typeof(Transform), this);
            Components.Add(_transform);
            Engine.Register(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws for a tag the project does not
        /// define.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => _activeSelf;

        /// <summary>False for assets (prefabs) and for objects under an inactive parent.</summary>
        public bool activeInHierarchy
        {
            get
            {
                if (_destroyed)
                {
                    return false;
                }
                for (Transform t = _transform; t != null; t = t.parent)
                {
                    GameObject go = t.gameObject;
                    if (!go._activeSelf)
                    {
                        return false;
                    }
                    if (t.parent == null)
                    {
                        return go.SceneData != null;
                    }
                }
                return false;
            }
        }

        /// <summary>In a loaded scene (not an asset) and not destroyed.</summary>
        internal bool IsLive => !_destroyed && transform.root.gameObject.SceneData != null;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed)
            {
                return;
            }
            _activeSelf = value;
            Lifecycle.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            Component component = AddComponentQuiet(componentType);
            Lifecycle.SyncTree(this);
            return component;
        }

        /// <summary>Adds the component (and what it requires) without calling Awake/OnEnable.</summary>
        internal Component AddComponentQuiet(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type a RequireComponent names is honoured here; Unity also adds
                // the second and third.
                foreach (Type required in new[] { require.m_Type0 })
                {
                    if (required == null)
                    {
                        continue;
                    }
                    if (typeof(RectTransform).IsAssignableFrom(required))
                    {
                        UseRectTransform();
                    }
                    else if (FindComponent(required) == null && !required.IsAbstract)
                    {
                        AddComponentQuiet(required);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (typeof(RectTransform).IsAssignableFrom(componentType))
                {
                    UseRectTransform();
                }
                return _transform;
            }
            Component component = ComponentFactory.Create(componentType, this);
            Components.Add(component);
            return component;
        }

        /// <summary>A RectTransform replaces the plain Transform, keeping parent, children and local values.</summary>
        internal void UseRectTransform()
        {
            if (_transform is RectTransform)
            {
                return;
            }
            var rect = (RectTransform)ComponentFactory.Create(typeof(RectTransform), this);
            _transform.MoveStateTo(rect);
            _transform._destroyed = true;
            Components[Components.IndexOf(_transform)] = rect;
            _transform = rect;
        }

        internal Component FindComponent(Type type) => Components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component found = FindComponent(type);
            if (found == null && IsPlaceholder && !_destroyed)
            {
                found = Placeholders.AddBlank(this, type);
            }
            return found;
        }

        public T[] GetComponents<T>() => Components.Where(c => !c._destroyed).OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _transform.GetComponentsInChildren<T>(includeInactive);

        /// <summary>The first live active object with that name, in creation order.</summary>
        public static GameObject Find(string name) =>
            Engine.LiveObjectsInOrder().FirstOrDefault(g => g.name == name && g.activeInHierarchy);

        /// <summary>
        /// An undefined tag gives null here, where Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.LiveObjectsInOrder().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

        internal void SetActiveQuiet(bool value) => _activeSelf = value;
    }
}
