using System;
using Utils;

namespace Game.Presentation.UI.Popups.ShopPopup
{
    public partial class ShopGemOfferBehaviour
    {
        /// <summary>
        /// The video offer can be taken again once NextVideoRewardTime has passed; until then it
        /// shows the time left.
        /// </summary>
        private void RefreshVideoAvailableIn()
        {
            var timeLeft = Context.GameModel.WarehouseModel.WarehouseData.NextVideoRewardTime - DateTime.UtcNow;
            var isAvailable = timeLeft <= TimeSpan.Zero;

            StateMachine.SetState(isAvailable ? VideoAvailableState : VideoWaitState);
            VideoButton.interactable = isAvailable;
            if (!isAvailable)
            {
                AvailableInText.text = timeLeft.ToTimeText();
            }
        }
    }
}
