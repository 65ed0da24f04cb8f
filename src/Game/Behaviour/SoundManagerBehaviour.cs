using DalleMex.Common;
using Game.Presentation;
using UnityEngine;
using UnityEngine.Audio;

namespace Game.Behaviour
{
    /// <summary>
    /// Plays the sound effects on its own AudioSource through MixerGroup, while sounds are active.
    /// </summary>
    public class SoundManagerBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public AudioMixerGroup MixerGroup;

        private AudioSource _audioSource;
        private bool _soundsActive;

        private void Awake()
        {
            // An own source, so the music on the same object is not stopped with the sounds.
            _audioSource = gameObject.AddComponent<AudioSource>();
            _audioSource.outputAudioMixerGroup = MixerGroup;
            Context.SoundManager.RegisterBehaviour(this);
        }

        public bool IsSoundActive()
        {
            return _soundsActive;
        }

        public void SetSoundsActive(bool active)
        {
            _soundsActive = active;
            if (!active)
            {
                _audioSource.Stop();
            }
        }

        public void PlaySound(AudioClip clip)
        {
            _audioSource.PlayOneShot(clip);
        }
    }
}
