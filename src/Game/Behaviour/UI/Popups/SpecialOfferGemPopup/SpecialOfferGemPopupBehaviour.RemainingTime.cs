/*
 * Writes the time left until the shop's special offer expires into the gem offer popup's
 * remaining-time text, formatted by ToTimeText.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferGemPopup
{
    using System;
    using Utils;

    public partial class SpecialOfferGemPopupBehaviour
    {
        /// <summary>
        /// Special offers run on local time.
        /// </summary>
        private void UpdateRemainingTimeText()
        {
            RemainingTimeText.text = (Context.GameModel.ShopModel.GetSpecialOfferExpirationTime() - DateTime.Now).ToTimeText();
        }
    }
}
