/*
 * Holds the flag that each clip copies in for the mixer to read.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Serialization;

namespace Utils.PlayableExtensions
{
    public class ParticleControlBehaviour : PlayableBehaviour
    {
        public bool EnableParticleSystem;
    }
}
