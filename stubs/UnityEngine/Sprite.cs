// Stand-in for Unity's Sprite (UnityEngine): blank art, only a name.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }
}
