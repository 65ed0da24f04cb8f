/*
 * Sets one boost button's state, text colour and countdown from the warehouse's boost data. It
 * checks a running boost first, then the cooldown, and otherwise shows the boost as ready.
 */
using System;
using Game.Model.Player;
using Game.Presentation.UI;
using TMPro;
using Utils;

namespace Game.Behaviour.UI.Popups.TrainPopup
{
    public partial class TrainPopupBehaviour
    {
        /// <summary>
        /// States "Active" (time left of the running boost), "Wait" (time until it can run again)
        /// or "Ready".
        /// </summary>
        private void RefreshBoostButtonState(BoostType boostType, TMP_Text timeText, StateMachineComponent stateMachine)
        {
            var boost = Context.GameModel.WarehouseModel.GetBoostData(boostType);
            // The clock is read once for all the checks, so the chosen state and the time shown
            // agree within this call.
            var now = DateTime.UtcNow;

            if (boost.IsActive(now))
            {
                stateMachine.SetState("Active");
                timeText.color = ActiveTimeTextColor;
                timeText.text = boost.GetRemainingTime(now).ToTimeText();
            }
            else if (now < boost.NextActivationTime)
            {
                stateMachine.SetState("Wait");
                timeText.color = WaitTimeTextColor;
                timeText.text = (boost.NextActivationTime - now).ToTimeText();
            }
            else
            {
                stateMachine.SetState("Ready");
                // Ready shows no time and keeps whatever text colour the previous state set.
                timeText.text = string.Empty;
            }
        }
    }
}
