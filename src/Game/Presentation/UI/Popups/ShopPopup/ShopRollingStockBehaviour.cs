/*
 * Wires the warehouse's four packs into the shop. Init gives each pack an info button that opens
 * its rarity chances, a buy button and its price rows. A buy click first asks for confirmation
 * when the price includes gems and gem confirmation is on. It then buys through the warehouse
 * model, refreshes prices and opens the reward popup with the item received.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Behaviour.UI;
using Game.Behaviour.UI.Popups.GemConfirmationPopupBehaviour;
using Game.Behaviour.UI.Popups.OfferRarityChancesPopup;
using Game.Behaviour.UI.Popups.RewardReceivedPopup;
using Game.Model;
using DalleMex.Common;
using UnityEngine.UI;
using Utils;

namespace Game.Presentation.UI.Popups.ShopPopup
{
    /// <summary>
    /// The four packs of the warehouse: wagon crate, golden crate, locomotive container and golden
    /// container (pack ids 0 to 3), each with its price, its rarity chances and a buy button.
    /// </summary>
    public class ShopRollingStockBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public ShopItemBehaviour WagonCrate;
        public Button WagonCrateBuyButton;
        public ShopItemBehaviour GoldenCrate;
        public Button GoldenCrateBuyButton;
        public ShopItemBehaviour LocomotiveContainer;
        public Button LocomotiveContainerBuyButton;
        public ShopItemBehaviour GoldenContainer;
        public Button GoldenContainerBuyButton;

        public void Init()
        {
            var warehouse = Context.GameModel.WarehouseModel;
            // These pack ids must match the ids WarehouseModel takes in GetPackPrice and BuyPack.
            // The title is used only by the chances popup.
            InitPack(0, WagonCrate, WagonCrateBuyButton, "Wagon Crate", warehouse.WagonCrateRarityChances);
            InitPack(1, GoldenCrate, GoldenCrateBuyButton, "Golden Crate", warehouse.GoldenCrateRarityChances);
            InitPack(2, LocomotiveContainer, LocomotiveContainerBuyButton, "Locomotive Container", warehouse.LocomotiveContainerRarityChances);
            InitPack(3, GoldenContainer, GoldenContainerBuyButton, "Golden Container", warehouse.GoldenContainerRarityChances);
        }

        private void InitPack(int packId, ShopItemBehaviour item, Button buyButton, string title, List<int> rarityChances)
        {
            // The lambda captures title and the list object passed here, so the popup shows that
            // list's contents at the time of the tap.
            item.InfoButton.SetOnClickListener(() =>
                Context.PopupManager.Open<OfferRarityChancesPopupBehaviour>().Init(title, rarityChances));
            buyButton.SetOnClickListener(() => OnBuyButtonClicked(packId));
            RefreshPrice(packId, item);
        }

        /// <summary>
        /// Shows one price row per article; the rows left over are hidden.
        /// </summary>
        private void RefreshPrice(int packId, ShopItemBehaviour item)
        {
            var price = Context.GameModel.WarehouseModel.GetPackPrice(packId);
            // For example, a two-article price with four Price slots shows slots 0 and 1 and hides
            // slots 2 and 3. Articles beyond the slot count are never shown.
            for (int i = 0; i < item.Price.Length; i++)
            {
                item.Price[i].gameObject.SetActive(i < price.Count);
                if (i < price.Count)
                {
                    item.Price[i].InitAmount(price[i].Id, price[i].Amount);
                }
            }
        }

        private void OnBuyButtonClicked(int packId)
        {
            // Any gem article makes this true, even when cargo articles sit beside it in the
            // price.
            var paysWithGems = Context.GameModel.WarehouseModel.GetPackPrice(packId).Any(x => x.Id == CargoType.Gem);
            if (paysWithGems && Context.GameModel.WarehouseModel.WarehouseData.ConfirmGemPayments)
            {
                // The purchase is handed to the confirmation popup as a callback, so nothing is
                // bought at this point.
                Context.PopupManager.Open<GemConfirmationPopupBehaviour>().Init(() => BuyPack(packId));
                return;
            }

            BuyPack(packId);
        }

        private void BuyPack(int packId)
        {
            // A null item means the warehouse did not complete the purchase. The notice reports it
            // as missing resources, and the shown prices stay unchanged.
            var item = Context.GameModel.WarehouseModel.BuyPack(packId);
            if (item == null)
            {
                FloatingNotificationTextProvider.ShowText("Not enough resources.");
                return;
            }

            // Packs bought with cargo get a new price after each purchase.
            RefreshPrice(0, WagonCrate);
            // Only packs 0 and 2 are re-priced here; the rows for packs 1 and 3 keep what Init
            // showed.
            RefreshPrice(2, LocomotiveContainer);
            // The reward popup opens after the prices update, with the item that BuyPack returned.
            Context.PopupManager.Open<RewardReceivedPopupBehaviour>().InitItem(item);
        }
    }
}
