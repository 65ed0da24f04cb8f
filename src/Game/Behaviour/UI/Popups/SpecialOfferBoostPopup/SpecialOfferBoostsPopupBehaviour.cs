/*
 * Boost offer popup that reads its store product id from the special-offer config under the
 * BoostStoreProductId key.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferBoostPopup
{
    using Game.Behaviour.UI.Popups.SpecialOfferBase;

    public class SpecialOfferBoostsPopupBehaviour : SpecialOfferBaseBehaviour
    {
        protected override void OnPaymentSuccessful()
        {
        }

        protected override void CreateOffers()
        {
        }

        protected override string GetStoreProductId()
        {
            return Context.GameModel.Definitions.GetSpecialOfferConfigDefinitionString("BoostStoreProductId");
        }
    }
}
