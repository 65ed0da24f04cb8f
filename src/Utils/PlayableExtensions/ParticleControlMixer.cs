/*
 * Drives a bound ParticleSystem from timeline clips each frame. The first input with a weight of
 * at least 0.5 decides whether the system plays; when no input reaches that weight, the track's
 * LeaveActive flag decides.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Utils.PlayableExtensions
{
    public class ParticleControlMixer : PlayableBehaviour
    {
        public bool LeaveActive;
        
        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            var particleSystem = playerData as ParticleSystem;
            
            if (particleSystem == null)
            {
                return;
            }

            // playOnAwake is turned off so the system does not start by itself, and prewarm is
            // turned off so each Play starts from an empty system.
            ParticleSystem.MainModule mainModule = particleSystem.main;
            mainModule.playOnAwake = false;
            mainModule.prewarm = false;

            ParticleControlBehaviour behaviour = null;
            
            int inputCount = playable.GetInputCount();
            for (int i = 0; i < inputCount; i++)
            {
                if (playable.GetInputWeight(i) < 0.5f)
                {
                    continue;
                }

                behaviour = ((ScriptPlayable<ParticleControlBehaviour>) playable.GetInput(i)).GetBehaviour();
                break;
            }

            // Outside all clips LeaveActive applies, so a true value keeps particles running after
            // playback.
            bool activeParticleSystem = behaviour != null ? behaviour.EnableParticleSystem : LeaveActive;

            HandleParticleSystem(particleSystem, activeParticleSystem);
        }

        /// <summary>
        /// Play and Stop are called only when the state actually changes, and both pass true so
        /// child systems follow.
        /// </summary>
        private void HandleParticleSystem(ParticleSystem particleSystem, bool activeParticleSystem)
        {
            if (activeParticleSystem == true && particleSystem.isPlaying == false)
            {
                particleSystem.Play(true);
                return;
            }
            
            if (activeParticleSystem == false && particleSystem.isPlaying == true)
            {
                particleSystem.Stop(true);
            }
        }
    }
}
