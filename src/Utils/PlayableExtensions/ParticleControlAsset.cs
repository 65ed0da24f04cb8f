/*
 * Timeline clip asset that builds a playable carrying its EnableParticleSystem flag, which
 * ParticleControlMixer reads while the clip's input weight is at least one half.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

namespace Utils.PlayableExtensions
{
    public class ParticleControlAsset : PlayableAsset
    {
        public bool EnableParticleSystem;
        
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<ParticleControlBehaviour>.Create(graph);
            playable.GetBehaviour().EnableParticleSystem = EnableParticleSystem;

            return playable;
        }
    }
}
