// Stand-in for the maker's PopupManager (DalleMex.PopupController): opens popup prefabs from Resources/Popups, tracks and closes them.
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.PopupController
{
    public class PopupManager
    {
        private const string RootName = "Popups";

        private readonly List<Component> _open = new List<Component>();
        private GameObject _root;

        /// <summary>
        /// Instantiates the prefab Popups/&lt;T's name&gt; under the popup root, on top of the open ones.
        /// </summary>
        public T Open<T>() where T : Component
        {
            if (_root == null)
            {
                _root = new GameObject(RootName);
                Object.DontDestroyOnLoad(_root);
            }
            T prefab = Resources.Load<T>(RootName + "/" + typeof(T).Name);
            T popup = (T)Object.Instantiate((Object)prefab, _root.transform);
            _open.Add(popup);
            return popup;
        }

        /// <summary>
        /// The top-most open popup of that type, or null.
        /// </summary>
        public T Get<T>() where T : Component
        {
            DropDestroyed();
            for (int i = _open.Count - 1; i >= 0; i--)
            {
                if (_open[i] is T popup)
                {
                    return popup;
                }
            }
            return null;
        }

        /// <summary>
        /// The open popups, bottom first.
        /// </summary>
        public List<Component> GetVisibleInstances()
        {
            DropDestroyed();
            return new List<Component>(_open);
        }

        public void Close(Component popup)
        {
            _open.Remove(popup);
            if (popup != null)
            {
                Object.Destroy(popup.gameObject);
            }
        }

        public void CloseAll()
        {
            var popups = new List<Component>(_open);
            _open.Clear();
            foreach (var popup in popups)
            {
                if (popup != null)
                {
                    Object.Destroy(popup.gameObject);
                }
            }
        }

        /// <summary>
        /// A popup destroyed by other means is no longer open.
        /// </summary>
        private void DropDestroyed()
        {
            _open.RemoveAll(x => x == null);
        }
    }
}
