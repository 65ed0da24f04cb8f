/*
 * Tracks whether background music should play and pushes that state to a registered
 * MusicManagerBehaviour. Music is on only when it is enabled and not muted for a video reward.
 * Settings made before a behaviour registers are stored and applied when it registers.
 */
using Game.Behaviour;


namespace Game.Presentation.Managers
{
  public class MusicManager
    {
        public readonly PresentationContext Context;

        private bool _enabled;
        private bool _videoRewardMute;

        public bool Enabled
        {
            // Reports the behaviour's actual active state, not the stored flag, so it reads false
            // until a behaviour is registered.
            get => this.ActiveBehaviour != null && ActiveBehaviour.isActiveAndEnabled;
            set
            {
                _enabled = value;
                UpdateBehaviourActive();
            }
        }

        protected MusicManagerBehaviour ActiveBehaviour { get; private set; }

        public MusicManager(PresentationContext context)
        {
            Context = context;
        }

        public void SetVideoRewardMute(bool value)
        {
            _videoRewardMute = value;
            UpdateBehaviourActive();
        }

        private void UpdateBehaviourActive()
        {
            // Unity's bool conversion treats a destroyed behaviour as missing, so in that case
            // nothing is applied and the flags just stay stored.
            if (!ActiveBehaviour ) return;

            ActiveBehaviour.SetActive(_enabled && !_videoRewardMute);
        }

        public void RegisterBehaviour(MusicManagerBehaviour behaviour)
        {
            ActiveBehaviour = behaviour;
            UpdateBehaviourActive();
        }

        private void AssertActiveBehaviourExists()
        {
            if (ActiveBehaviour == null)
            {
                throw new System.NullReferenceException("Sound Manager Behaviour does not exist");
            }
        }
    }
}
