/*
 * Special offer popup for a bundle of wagons. It fills three offer elements from the special
 * offer's Wagons list. On a successful payment it adds those three wagons to the warehouse, shows
 * them in a reward popup, expires the offer and closes. Both loops need at least three wagons and
 * three OfferElements.
 */
using Game.Behaviour.UI.Panels;
using DalleMex.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Game.Behaviour.UI.Popups.SpecialOfferBase;
using Game.Behaviour.UI.Popups.MultipleItemsRewardReceivedPopup;

namespace Game.Presentation.UI.Popups.SpecialOfferWagonPopup
{
    public class SpecialOfferWagonsPopupBehaviour : SpecialOfferBaseBehaviour
    {
        public WagonOrLocomotiveSpecialOfferItemBehaviour[] OfferElements;
        
        protected override void OnPaymentSuccessful()
        {
            for (int i = 0; i < 3; i++)
                Context.GameModel.WarehouseModel.AddWagon(Context.GameModel.ShopModel.ShopData.SpecialOffer.Wagons[i]);
            
            // The full Wagons list goes to the reward popup, even though only the first three are
            // added. ExpireSpecialOffer runs only after the list has been read.
            Context.PopupManager.Open<MultipleItemsRewardReceivedPopupBehaviour>().Init(Context.GameModel.ShopModel.ShopData.SpecialOffer.Wagons);
            Context.GameModel.ShopModel.ExpireSpecialOffer();
            OnClosePopup();
        }
        
        protected override void CreateOffers()
        {
            for (int i = 0; i < 3; i++)
                OfferElements[i].Init(Context.GameModel.ShopModel.ShopData.SpecialOffer.Wagons[i]);
        }

        /// <summary>
        /// The product id comes from the special offer config under the WagonStoreProductId key,
        /// not from a field.
        /// </summary>
        protected override string GetStoreProductId()
        {
            return Context.GameModel.Definitions.GetSpecialOfferConfigDefinitionString("WagonStoreProductId");
        }
    }
}
