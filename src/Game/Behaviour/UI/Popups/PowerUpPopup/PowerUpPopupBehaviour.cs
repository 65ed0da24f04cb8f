/*
 * Shows the gains from the next train level-up and a confirm button that appears only once the
 * distance travelled has reached the distance needed for that level. Confirming closes the popup,
 * levels up the train model and runs the caller's callback.
 */
namespace Game.Behaviour.UI.Popups.PowerUpPopup
{
    using System;
    using Game.Presentation;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    public class PowerUpPopupBehaviour : GamePopupBehaviour<PresentationContext>
    {
        public TMP_Text PowerValue;
        public TMP_Text SpeedValue;
        public TMP_Text DurabilityValue;
        public TMP_Text CargoValue;
        public TMP_Text WearValue;
        public Button ConfirmButton;

        public void InitPopup(Action onPowerUp)
        {
            ConfirmButton.SetOnClickListener(() =>
            {
                OnClosePopup();
                Context.GameModel.TrainModel.LevelUp();
                onPowerUp?.Invoke();
            });

            // Sets the button's visibility right away rather than waiting for the first Update
            // that passes the frame check.
            RefreshConfirmButton();
            PowerValue.text = "+1";
            SpeedValue.text = "+" + Context.GameModel.TrainModel.PowerUpSpeedIncrement;
            DurabilityValue.text = "+" + Context.GameModel.TrainModel.PowerUpDurabilityIncrement;
            CargoValue.text = "+" + Context.GameModel.TrainModel.PowerUpCargoIncrement;
            WearValue.text = "+" + Context.GameModel.TrainModel.PowerUpDurabilityLossIncrement;
            // Hides the wear row's parent when the wear increment is zero or negative.
            WearValue.transform.parent.gameObject.SetActive(Context.GameModel.TrainModel.PowerUpDurabilityLossIncrement > 0);
        }

        private void Update()
        {
            base.Update();
            // After a close has started, no more checks are made; otherwise the check runs every
            // 23rd frame.
            if (IsClosing || Time.frameCount % 23 != 0)
            {
                return;
            }

            RefreshConfirmButton();
        }
        
        private void RefreshConfirmButton()
        {
            // The button is visible when CurrentDistance is greater than or equal to
            // NextLevelDistance; for example, 500 against 500 shows it.
            ConfirmButton.gameObject.SetActive(Context.GameModel.WarehouseModel.CurrentDistance >= Context.GameModel.TrainModel.NextLevelDistance);
        }
    }
}
