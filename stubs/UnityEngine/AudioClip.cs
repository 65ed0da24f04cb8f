// Stand-in for Unity's AudioClip (UnityEngine): blank art, only a name.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
