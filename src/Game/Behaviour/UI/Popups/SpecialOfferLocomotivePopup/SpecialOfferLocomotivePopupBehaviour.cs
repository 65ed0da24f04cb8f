/*
 * Locomotive special offer that shows the shop's offered locomotive and grants it when the
 * purchase succeeds. The store product id comes from the LocoStoreProductId config key.
 */
namespace Game.Behaviour.UI.Popups.SpecialOfferLocomotivePopup
{
    using System.Collections.Generic;
    using Game.Behaviour.UI.Popups.MultipleItemsRewardReceivedPopup;
    using Game.Behaviour.UI.Popups.SpecialOfferBase;
    using Game.Model;

    public class SpecialOfferLocomotivePopupBehaviour : SpecialOfferBaseBehaviour
    {
        public WagonOrLocomotiveSpecialOfferItemBehaviour OfferItem;

        /// <summary>
        /// Adds the offered locomotive and shows it in the multi-item reward popup. Both reads of
        /// the offer's locomotive happen before ExpireSpecialOffer is called, and the popup closes
        /// last.
        /// </summary>
        protected override void OnPaymentSuccessful()
        {
            Context.GameModel.WarehouseModel.AddLocomotive(Context.GameModel.ShopModel.ShopData.SpecialOffer.Locomotive);
            var popup = Context.PopupManager.Open<MultipleItemsRewardReceivedPopupBehaviour>();
            var items = new List<Item>();
            items.Add(Context.GameModel.ShopModel.ShopData.SpecialOffer.Locomotive);
            popup.Init(items);
            Context.GameModel.ShopModel.ExpireSpecialOffer();
            OnClosePopup();
        }

        protected override void CreateOffers()
        {
            OfferItem.Init(Context.GameModel.ShopModel.ShopData.SpecialOffer.Locomotive);
        }

        protected override string GetStoreProductId()
        {
            return Context.GameModel.Definitions.GetSpecialOfferConfigDefinitionString("LocoStoreProductId");
        }
    }
}
