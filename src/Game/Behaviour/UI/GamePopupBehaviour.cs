using DalleMex.Common;
using Game.Presentation;
using UnityEngine.UI;
using Utils;

namespace Game.Behaviour.UI
{
    /// <summary>
    /// Base of every popup that the PopupManager opens: the close button, the open and close sounds
    /// and the closing sequence.
    /// </summary>
    public abstract class GamePopupBehaviour<TContext> : PixelUnityBehavior<TContext> where TContext : PresentationContext
    {
        public Button CloseButton;

        /// <summary>
        /// Set once closing has started; the popup is destroyed at the end of that frame.
        /// </summary>
        public bool IsClosing { get; private set; }

        public virtual void Awake()
        {
            CloseButton.SetOnClickListener(OnClosePopup);
            Context.SoundManager.PlayAudioClip(GenericAudioClip.popup_open);
        }

        protected virtual void Update()
        {
        }

        /// <summary>
        /// Runs once, while the popup closes, before it is removed.
        /// </summary>
        public virtual void OnClose()
        {
        }

        public void OnClosePopup()
        {
            // A second request (close button and code in the same frame) would run OnClose twice.
            if (IsClosing)
            {
                return;
            }

            IsClosing = true;
            OnClose();
            Context.PopupManager.Close(this);
            Context.SoundManager.PlayAudioClip(GenericAudioClip.popup_close);
        }
    }
}
