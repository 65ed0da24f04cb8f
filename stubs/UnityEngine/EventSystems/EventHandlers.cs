// Stand-in for Unity's pointer event interfaces (UnityEngine.EventSystems).
namespace UnityEngine.EventSystems
{
    public interface IPointerDownHandler
    {
    }

    public interface IPointerUpHandler
    {
    }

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
