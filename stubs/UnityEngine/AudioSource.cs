// Stand-in for Unity's AudioSource (UnityEngine): keeps clip, loop and whether it plays; no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private AudioMixerGroup m_Output;
        private bool _playing;

        public AudioClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public bool loop
        {
            get => m_Loop;
            set => m_Loop = value;
        }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get => m_Output;
            set => m_Output = value;
        }

        /// <summary>Playing lasts until Stop (a looping or a one-shot clip alike, since nothing is heard).</summary>
        public bool isPlaying => _playing && isActiveAndEnabled;

        public void Play() => _playing = m_Clip != null;

        public void Stop() => _playing = false;

        public void PlayOneShot(AudioClip clip) => _playing |= clip != null;
    }
}
