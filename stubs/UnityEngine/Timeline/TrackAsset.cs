// Stand-in for Unity's TrackAsset (UnityEngine.Timeline): a timeline track, whose mixer blends its clips.
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public abstract class TrackAsset : PlayableAsset
    {
        /// <summary>By default a plain playable with inputCount inputs, one per clip.</summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount) =>
            Playable.Create(graph, inputCount);

        /// <summary>A track makes its playable through CreateTrackMixer, so this gives Playable.Null, as Unity.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject go) => Playable.Null;
    }
}
