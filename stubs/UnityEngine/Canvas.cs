// Stand-in for Unity's Canvas (UnityEngine): a UI root that can be switched off; nothing drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }
}
