// Stand-in for Unity's ParticleSystem (UnityEngine): keeps its main module flags and whether it plays; emits nothing.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private bool m_Prewarm;
        /// <summary>
        /// Starts false and nothing here reads m_PlayOnAwake, so isPlaying stays false until Play
        /// is called; Unity starts a playOnAwake system on its own.
        /// </summary>
        private bool _playing;

        /// <summary>A handle whose setters write through to the system, as Unity's module structs do.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool playOnAwake
            {
                get => _system.m_PlayOnAwake;
                set => _system.m_PlayOnAwake = value;
            }

            public bool prewarm
            {
                get => _system.m_Prewarm;
                set => _system.m_Prewarm = value;
            }
        }

        public MainModule main => new MainModule(this);

        public bool isPlaying => _playing;

        public void Play(bool withChildren = true)
        {
            _playing = true;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    child._playing = true;
                }
            }
        }

        public void Stop(bool withChildren = true)
        {
            _playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
                {
                    child._playing = false;
                }
            }
        }
    }
}
