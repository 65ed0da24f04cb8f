/*
 * Writes the time left until the shop's special offer expires into the popup's remaining-time
 * text, formatted by ToTimeText.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferBase
{
    using System;
    using Utils;

    public abstract partial class SpecialOfferBaseBehaviour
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
