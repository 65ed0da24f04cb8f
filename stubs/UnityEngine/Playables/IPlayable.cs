// Stand-in for Unity's IPlayable (UnityEngine.Playables): what Playable and ScriptPlayable<T> share.
namespace UnityEngine.Playables
{
    public interface IPlayable
    {
        internal PlayableNode Node { get; }
    }
}
