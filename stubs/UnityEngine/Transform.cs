// Stand-in for Unity's Transform (UnityEngine): hierarchy, local and world position, rotation.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] private List<Transform> _children = new List<Transform>();
        [NonSerialized] private Vector3 _localPosition = Vector3.zero;
        [NonSerialized] private Quaternion _localRotation = Quaternion.identity;

        internal IReadOnlyList<Transform> Children => _children;

        /// <summary>
        /// No setter here, unlike Unity, where assigning parent acts as SetParent with
        /// worldPositionStays true. Use SetParent instead.
        /// </summary>
        public Transform parent
        {
            get => _parent;
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index) => _children[index];

        /// <summary>
        /// Enumerates a copy of the child list, so children reparented during the loop do not
        /// change what is visited. Unity's enumerator reads the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() => new List<Transform>(_children).GetEnumerator();

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.localToWorldMatrix.MultiplyPoint3x4(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.worldToLocalMatrix.MultiplyPoint3x4(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        /// <summary>
        /// Read-only in this stub, while Unity's eulerAngles also has a setter that sets the world
        /// rotation.
        /// </summary>
        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
        }

        public Vector3 right => rotation * Vector3.right;

        public Vector3 forward => rotation * Vector3.forward;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                // Scale is always one because this stub keeps no localScale, while Unity builds
                // the matrix from the transform's own scale.
                Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, Vector3.one);
                return _parent == null ? local : _parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        /// <summary>
        /// In Unity, worldPositionStays also keeps the world scale. With no scale here, only
        /// position and rotation are restored.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == _parent)
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            SceneManagement.SceneData scene = root.gameObject.SceneData;
            if (_parent == null)
            {
                scene?.Roots.Remove(gameObject);
            }
            else
            {
                _parent._children.Remove(this);
            }
            _parent = newParent;
            if (newParent == null)
            {
                gameObject.SceneData = scene;
                scene?.Roots.Add(gameObject);
            }
            else
            {
                newParent._children.Add(this);
                gameObject.SceneData = null;
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            Lifecycle.SyncTree(gameObject);
        }

        public new T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            foreach (Component c in Walk(includeInactive, true))
            {
                if (c is T found)
                {
                    result.Add(found);
                }
            }
            return result.ToArray();
        }

        /// <summary>Components of this object and its descendants, depth first.</summary>
        private IEnumerable<Component> Walk(bool includeInactive, bool start)
        {
            if (!includeInactive && start && gameObject.IsLive && !gameObject.activeInHierarchy)
            {
                yield break;
            }
            if (!includeInactive && !gameObject.activeSelf)
            {
                yield break;
            }
            foreach (Component c in gameObject.Components.ToArray())
            {
                if (!c._destroyed)
                {
                    yield return c;
                }
            }
            foreach (Transform child in _children.ToArray())
            {
                foreach (Component c in child.Walk(includeInactive, false))
                {
                    yield return c;
                }
            }
        }

        /// <summary>Hands hierarchy and local values to the RectTransform replacing this one.</summary>
        internal void MoveStateTo(Transform other)
        {
            other._parent = _parent;
            other._children = _children;
            other._localPosition = _localPosition;
            other._localRotation = _localRotation;
            if (_parent != null)
            {
                _parent._children[_parent._children.IndexOf(this)] = other;
            }
            foreach (Transform child in _children)
            {
                child._parent = other;
            }
            _children = new List<Transform>();
            _parent = null;
        }

        /// <summary>Copies local values (used by Instantiate).</summary>
        internal void CopyLocalFrom(Transform source)
        {
            _localPosition = source._localPosition;
            _localRotation = source._localRotation;
        }

        /// <summary>Links a child without scene bookkeeping or callbacks (used while building clones and placeholders).</summary>
        internal void AttachQuiet(Transform child)
        {
            if (child._parent == null)
            {
                child.gameObject.SceneData?.Roots.Remove(child.gameObject);
                child.gameObject.SceneData = null;
            }
            else
            {
                child._parent._children.Remove(child);
            }
            child._parent = this;
            _children.Add(child);
        }

        /// <summary>Unlinks this object from its parent when it is destroyed.</summary>
        internal void DetachQuiet()
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
                _parent = null;
            }
            else
            {
                gameObject.SceneData?.Roots.Remove(gameObject);
            }
        }
    }
}
