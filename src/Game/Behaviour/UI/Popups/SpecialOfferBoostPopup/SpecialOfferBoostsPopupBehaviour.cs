namespace Game.Behaviour.UI.Popups.SpecialOfferBoostPopup
{
    using Game.Behaviour.UI.Popups.SpecialOfferBase;
    using Game.Model;

    /// <summary>
    /// Boost offer with a product id only; a successful payment grants nothing here and no content
    /// is built.
    /// </summary>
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
            return Context.GameModel.Definitions.GetSpecialOfferConfigDefinitionString(SpecialOfferConfigDefinition.BOOST_STORE_PRODUCT_ID);
        }
    }
}
