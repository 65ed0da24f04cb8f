// Stand-in for Unity's KeyCode (UnityEngine): the keys the host can press, with Unity's values.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27
    }
}
