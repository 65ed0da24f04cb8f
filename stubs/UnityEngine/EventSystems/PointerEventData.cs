// Stand-in for Unity's PointerEventData and RaycastResult (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }

    public struct RaycastResult
    {
        /// <summary>
        /// Always null here, with no setter, unlike Unity's.
        /// </summary>
        public GameObject gameObject { get; }
    }
}
