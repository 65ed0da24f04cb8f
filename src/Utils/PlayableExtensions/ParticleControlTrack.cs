/*
 * Timeline track that binds to a ParticleSystem and holds ParticleControlAsset clips. It builds a
 * ParticleControlMixer with one input per clip and hands it LeaveActiveAfterPlayback, which the
 * mixer uses whenever no clip is weighted in.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Utils.PlayableExtensions
{
    [TrackBindingType(typeof(ParticleSystem) )]
    [TrackClipType(typeof(ParticleControlAsset))]
    public class ParticleControlTrack : TrackAsset
    {
        public bool LeaveActiveAfterPlayback = false;
        
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var playable = ScriptPlayable<ParticleControlMixer>.Create(graph, inputCount);
            playable.GetBehaviour().LeaveActive = LeaveActiveAfterPlayback;

            return playable;
        }
    }
}
