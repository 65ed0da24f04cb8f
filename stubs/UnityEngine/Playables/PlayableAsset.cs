// Stand-in for Unity's PlayableAsset (UnityEngine.Playables): an asset that makes a playable.
namespace UnityEngine.Playables
{
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
}
