// Stand-in for Unity's ScrollRect (UnityEngine.UI): content moved by the normalized positions; no dragging of its own.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content
        {
            get => m_Content;
            set => m_Content = value;
        }

        /// <summary>0 = content's left edge at the view's left, 1 = its right edge at the view's right.</summary>
        public float horizontalNormalizedPosition
        {
            get => Normalized(0);
            set => SetNormalized(0, value);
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
