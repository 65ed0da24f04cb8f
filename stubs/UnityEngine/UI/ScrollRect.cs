// Stand-in for Unity's ScrollRect (UnityEngine.UI): content moved by the normalized positions; no dragging of its own.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        public bool horizontal
        {
            get => m_Horizontal;
            set => m_Horizontal = value;
        }

        public bool vertical
        {
            get => m_Vertical;
            set => m_Vertical = value;
        }

        /// <summary>0 = content's left edge at the view's left, 1 = its right edge at the view's right.</summary>
        public float horizontalNormalizedPosition
        {
            get => Normalized(0);
            set => SetNormalized(0, value);
        }

        /// <summary>0 = content's bottom at the view's bottom, 1 = its top at the view's top.</summary>
        public float verticalNormalizedPosition
        {
            get => Normalized(1);
            set => SetNormalized(1, value);
        }

        private float Overflow(int axis) =>
            m_Content == null ? 0f : Mathf.Max(0f, m_Content.sizeDelta[axis] - ((RectTransform)transform).sizeDelta[axis]);

        private float Normalized(int axis)
        {
            float overflow = Overflow(axis);
            return overflow <= 0f ? 0f : -m_Content.localPosition[axis] / overflow;
        }

        private void SetNormalized(int axis, float value)
        {
            if (m_Content == null)
            {
                return;
            }
            Vector3 position = m_Content.localPosition;
            position[axis] = -value * Overflow(axis);
            m_Content.localPosition = position;
        }
    }
}
