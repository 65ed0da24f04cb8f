// Stand-in for Unity's IPlayableBehaviour (UnityEngine.Playables): the behaviour of a ScriptPlayable.
namespace UnityEngine.Playables
{
    public interface IPlayableBehaviour
    {
    }
}
