/*
 * Options popup with paired on/off buttons for sound, music and gem payment confirmation, plus a
 * button that opens the tutorial and a hidden counter that reveals the debug console. Toggle
 * changes are written straight to the managers or to the warehouse data. When the popup closes,
 * the current sound and music states are copied into the warehouse data and then the close
 * callback runs.
 */
namespace Game.Behaviour.UI.Popups.OptionsPopup
{
    using System;
    using Game.Behaviour.UI.Popups.TutorialPopup;
    using Game.Presentation;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    public class OptionsPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public Button SoundOn;
        public Button SoundOff;
        public Button MusicOn;
        public Button MusicOff;
        public Button GemConfirmationOn;
        public Button GemConfirmationOff;
        public Button Tutorial;
        public Button DebugButton;

        private int _debugButtonClicks;
        private Action _onClose;

        public void Init(Action onClose)
        {
            _onClose = onClose;
            Debug.Log(Context.GameModel.WarehouseModel.WarehouseData.ConfirmGemPayments);
            
            // Each toggle shows the button that switches to the opposite state. A click changes
            // the value and swaps which button is visible.
            SetupToggle
            (
                SoundOn, SoundOff, Context.SoundManager.Enabled,
                (value) => Context.SoundManager.Enabled = value 
            );

            SetupToggle
            (
                MusicOn, MusicOff, Context.MusicManager.Enabled,
                (value) => Context.MusicManager.Enabled = value 
            );

            SetupToggle
            (
                GemConfirmationOn, GemConfirmationOff, Context.GameModel.WarehouseModel.WarehouseData.ConfirmGemPayments,
                (value) => Context.GameModel.WarehouseModel.WarehouseData.ConfirmGemPayments = value
            );

            // Opens the tutorial popup and gives it this popup's OnClosePopup as its callback.
            Tutorial.SetOnClickListener(() => Context.PopupManager.Open<TutorialPopupBehaviour>().Init(OnClosePopup));
            
            // The click count starts again each time the popup is set up.
            _debugButtonClicks = 0;
            DebugButton.SetOnClickListener(OnDebugButtonClicked);
        }

        private void OnDebugButtonClicked()
        {
            _debugButtonClicks++;
            // The tenth click, and every click after it, enables the Canvas on the object tagged
            // DebugConsole.
            if (_debugButtonClicks >= 10)
            {
                GameObject.FindGameObjectWithTag("DebugConsole").GetComponent<Canvas>().enabled = true;
            }
        }

        public override void OnClose()
        {
            Context.GameModel.WarehouseModel.WarehouseData.SoundEnabled = Context.SoundManager.Enabled;
            Context.GameModel.WarehouseModel.WarehouseData.MusicEnabled = Context.MusicManager.Enabled;
            _onClose?.Invoke();
        }

        private void SetupToggle(Button on, Button off, bool initialState, Action<bool> onChange)
        {
            // Adding to onChange builds a delegate local to this call that first runs the setter
            // and then swaps visibility. For example, with sound on, On is hidden and Off is
            // shown; clicking Off sets the value to false, then shows On and hides Off.
            onChange += (value) => { on.gameObject.SetActive(!value); off.gameObject.SetActive(value); };
            on.gameObject.SetActive(!initialState);
            off.gameObject.SetActive(initialState);
            on.SetOnClickListener(() => onChange.Invoke(true));
            off.SetOnClickListener(() => onChange.Invoke(false));
        }
    }
}
