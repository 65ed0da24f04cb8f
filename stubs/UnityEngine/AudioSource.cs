// Stand-in for Unity's AudioSource (UnityEngine): keeps clip, loop and whether it plays, for a clip's length unless it loops; no sound.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private AudioMixerGroup m_Output;
        private bool _playing;
        private float _startedAt;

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

        /// <summary>A clip that does not loop plays for its length by the engine's time; a looping clip or a one-shot lasts until Stop.</summary>
        public bool isPlaying => _playing && isActiveAndEnabled && (m_Loop || m_Clip == null || Time.time - _startedAt < m_Clip.length);

        public void Play()
        {
            _playing = m_Clip != null;
            _startedAt = Time.time;
        }

        public void Stop() => _playing = false;

        public void PlayOneShot(AudioClip clip) => _playing |= clip != null;
    }
}
