using System.Collections.Generic;
using UnityEngine;

namespace Utils.LayoutAnimator
{
    /// <summary>
    /// Keeps one element under the parent per datum, in the order of the data: element i shows
    /// datum i. Elements that are no longer needed are hidden and kept for later lists.
    /// </summary>
    public class LayoutAnimatorPooled<TElement, TData>
        where TElement : Component, ILayoutElementInitiator<TData>, ILayoutElementHandler
    {
        private readonly RectTransform _parent;
        private readonly TElement _prefab;
        private readonly bool _poolRemovedElements;

        private readonly List<TElement> _elements = new List<TElement>();
        private readonly List<TData> _elementData = new List<TData>();
        private readonly Stack<TElement> _pool = new Stack<TElement>();

        /// <param name="poolRemovedElements">False destroys every removed element instead of keeping
        /// the reusable ones.</param>
        /// <param name="prewarmCount">Hidden elements made up front, ready for the first list.</param>
        public LayoutAnimatorPooled(RectTransform parent, TElement prefab, bool poolRemovedElements, int prewarmCount)
        {
            _parent = parent;
            _prefab = prefab;
            _poolRemovedElements = poolRemovedElements;

            for (int i = 0; i < prewarmCount; i++)
            {
                var element = Object.Instantiate(_prefab, _parent);
                element.gameObject.SetActive(false);
                _pool.Push(element);
            }
        }

        /// <summary>
        /// Binds the list. An element whose datum did not change is only bound again when
        /// rebindUnchanged is true (its look may depend on more than the datum).
        /// </summary>
        public void SetInstances(IReadOnlyList<TData> data, bool rebindUnchanged)
        {
            // Removing from the end keeps the pool in sibling order: the lowest index is reused
            // first.
            while (_elements.Count > data.Count)
            {
                RemoveLast();
            }

            for (int i = 0; i < data.Count; i++)
            {
                if (i < _elements.Count)
                {
                    bool unchanged = EqualityComparer<TData>.Default.Equals(_elementData[i], data[i]);
                    if (unchanged && !rebindUnchanged)
                    {
                        continue;
                    }

                    if (unchanged || _elements[i].IsReusable())
                    {
                        _elementData[i] = data[i];
                        _elements[i].Init(data[i]);
                        continue;
                    }

                    // This element can't show another datum: a fresh one takes its place.
                    _elements[i].OnRemovedFromLayoutGroup();
                    Object.Destroy(_elements[i].gameObject);
                    _elements[i] = TakeElement();
                }
                else
                {
                    _elements.Add(TakeElement());
                    _elementData.Add(default);
                }

                _elementData[i] = data[i];
                _elements[i].Init(data[i]);
                _elements[i].OnAddedToLayoutGroup();
            }
        }

        public void RemoveAllInstances()
        {
            while (_elements.Count > 0)
            {
                RemoveLast();
            }
        }

        private TElement TakeElement()
        {
            // An element still animating out is left alone until a later list.
            if (_pool.Count > 0 && !_pool.Peek().IsAnimating())
            {
                var pooled = _pool.Pop();
                pooled.gameObject.SetActive(true);
                return pooled;
            }

            return Object.Instantiate(_prefab, _parent);
        }

        private void RemoveLast()
        {
            int last = _elements.Count - 1;
            var element = _elements[last];
            _elements.RemoveAt(last);
            _elementData.RemoveAt(last);

            element.OnRemovedFromLayoutGroup();

            if (!_poolRemovedElements || !element.IsReusable())
            {
                Object.Destroy(element.gameObject);
                return;
            }

            if (!element.IsAnimating())
            {
                element.gameObject.SetActive(false);
            }

            _pool.Push(element);
        }
    }
}
