/*
 * Asks for confirmation before a gem payment: clicking the confirm button closes the popup and
 * then runs the supplied action.
 */
namespace Game.Behaviour.UI.Popups.GemConfirmationPopupBehaviour
{
    using System;
    using Game.Presentation;
    using UnityEngine.UI;
    using Utils;

    public class GemConfirmationPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public Button ConfirmationButton;

        public void Init(Action onConfirm)
        {
            // Closes the popup before invoking onConfirm, so any popup that the callback opens
            // appears after this one has closed.
            ConfirmationButton.SetOnClickListener(() =>
            {
                OnClosePopup();
                onConfirm?.Invoke();
            });
        }
    }
}
