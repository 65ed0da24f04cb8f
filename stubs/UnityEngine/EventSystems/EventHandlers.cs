// Stand-in for Unity's pointer event interfaces (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    /// <summary>
    /// Empty here; Unity's declares OnBeginDrag(PointerEventData).
    /// </summary>
    public interface IBeginDragHandler
    {
    }

    public interface IDragHandler
    {
    }

    public interface IEndDragHandler
    {
    }
}
