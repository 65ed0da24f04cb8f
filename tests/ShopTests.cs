/*
 * Plays the shop through the UI. Each case starts at the HUD, clicks buttons by name, and reads
 * the top popup and the shown texts. The rolling stock tab sells four packs: a wagon crate and a
 * locomotive container priced in cargo, a golden crate for 50 gems and a golden container for 100.
 * The gems tab offers a video reward and money packs. The helpers turn price lists and panels into
 * arrays of text so that the two can be compared in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Behaviour.UI.Popups.GemConfirmationPopupBehaviour;
using Game.Behaviour.UI.Popups.OfferRarityChancesPopup;
using Game.Behaviour.UI.Popups.RewardReceivedPopup;
using Game.Model;
using Game.Model.Player;
using Game.Presentation.UI.Popups.ShopPopup;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The shop from the HUD: rolling stock for cargo or gems, and gems for a video or money.
    /// </summary>
    public class ShopTests : UiTest
    {
        /// <summary>
        /// Only active price slots count, so a pack priced in two cargos shows two texts.
        /// </summary>
        private static string[] Shown(ShopItemBehaviour pack) => pack.Price.Where(x => x.gameObject.activeSelf).Select(x => x.ValueText.text).ToArray();

        private static string[] Amounts(List<ArticleVO> price) => price.Select(x => x.Amount.ToString()).ToArray();

        /// <summary>
        /// This fails unless the top popup is the reward popup.
        /// </summary>
        private static string Reward => Assert.IsType<RewardReceivedPopupBehaviour>(TopPopup).Title.text;

        [Fact]
        public void TheRollingStockShopShowsFourPricesAndSellsAWagonCrateForCargo()
        {
            StartAtTheHud();
            var price = Warehouse.NextWagonPrice;
            var wagons = Warehouse.Wagons.ToList();
            Click("ShopButton");
            var shop = Popup<ShopPopupBehaviour>().RollingStockPanel;
            Assert.Equal(Amounts(price), Shown(shop.WagonCrate));
            Assert.Equal(new[] { "50" }, Shown(shop.GoldenCrate));
            Assert.Equal(Amounts(Warehouse.NextLocomotivePrice), Shown(shop.LocomotiveContainer));
            Assert.Equal(new[] { "100" }, Shown(shop.GoldenContainer));

            Click("WagonCrateBuyButton");

            // The reward title names the one wagon that was not owned before.
            Assert.Equal(Warehouse.Wagons.Except(wagons).Single().WagonDef.Name, Reward);
            Assert.All(price, x => Assert.Equal(500 - x.Amount, Warehouse.GetCargoAmount(x.Id)));
            // After the purchase, the panel shows the new next price.
            Assert.Equal(Amounts(Warehouse.NextWagonPrice), Shown(shop.WagonCrate));
        }

        /// <summary>
        /// The five percentages are shown in rarity order; the golden container cannot give the
        /// first two rarities.
        /// </summary>
        [Theory]
        [InlineData("WagonCrate/InfoButton", "Wagon Crate", "60% 23% 11% 5% 1%")]
        [InlineData("GoldenContainer/InfoButton", "Golden Container", "0% 0% 45% 35% 20%")]
        public void InfoShowsThePacksRarityChances(string button, string title, string chances)
        {
            StartAtTheHud();
            Click("ShopButton");

            Click(button);

            var info = Assert.IsType<OfferRarityChancesPopupBehaviour>(TopPopup);
            Assert.Equal(title, info.Title.text);
            Assert.Equal(chances, string.Join(" ", info.RarityText.Select(x => x.text)));
        }

        [Fact]
        public void GemPacksAskForConfirmationWhileItIsOnAndShortPacksSayNotEnough()
        {
            StartAtTheHud();
            Click("ShopButton");
            Click("GoldenCrateBuyButton");
            Assert.IsType<GemConfirmationPopupBehaviour>(TopPopup);
            // Closing the confirmation cancels the purchase, so the 150 gems stay.
            Click("CloseButton");
            Assert.Equal(150, Warehouse.GetCargoAmount(CargoType.Gem));

            var wagons = Warehouse.Wagons.Count;
            Click("GoldenCrateBuyButton");
            // Confirming pays 50 gems and adds one wagon.
            Click("ConfirmationButton");
            Assert.Equal(100, Warehouse.GetCargoAmount(CargoType.Gem));
            Assert.Equal(wagons + 1, Warehouse.Wagons.Count);
            Click("CloseButton");

            // With confirmation off, the golden container is bought at once: 100 - 100 = 0 gems.
            Warehouse.WarehouseData.ConfirmGemPayments = false;
            var locomotives = Warehouse.Locomotives.ToList();
            Click("GoldenContainerBuyButton");
            Assert.Equal(Warehouse.Locomotives.Except(locomotives).Single().LocoDef.Name, Reward);
            Assert.Equal(0, Warehouse.GetCargoAmount(CargoType.Gem));
            Click("CloseButton");

            Click("GoldenContainerBuyButton");
            // At 0 gems, the container is refused with a notice and nothing is bought.
            Assert.Equal("Not enough resources.", Notification);
            // Cargo slot 2 is emptied and the next wagon price set to a single steel; after frames
            // pass, the crate is refused as well.
            Warehouse.WarehouseData.CargoAmounts[2] = 0;
            Warehouse.WarehouseData.NextWagonPrice = new List<ArticleVO> { new ArticleVO(CargoType.Steel, 1) };
            Frames(61);
            Click("WagonCrateBuyButton");
            Assert.Equal("Not enough resources.", Notification);
            Assert.Equal(wagons + 1, Warehouse.Wagons.Count);
            Assert.Equal(locomotives.Count + 1, Warehouse.Locomotives.Count);
        }

        [Fact]
        public void TheVideoOfferGivesGemsThenWaitsAndMoneyPacksFailUnpaid()
        {
            StartAtTheHud();
            Click("ShopButton");
            // Tab 1 is the gem tab; the selected tab's own button is disabled.
            Click("Tabs[1]/TabButton");
            var shop = Popup<ShopPopupBehaviour>();
            Assert.False(shop.Tabs[1].TabButton.interactable);
            var video = shop.GemsPanel.OfferElements[0];
            Assert.Equal("VideoAvailable", video.StateMachine.CurrentState);

            Click("OfferElements[0]/VideoButton");

            // The video gives 10 gems: 150 + 10.
            Assert.Equal(160, Warehouse.GetCargoAmount(CargoType.Gem));
            Assert.False(video.VideoButton.interactable);
            Assert.Equal("10", Reward);
            Click("CloseButton");
            Refresh(23);
            Assert.Equal("VideoWait", video.StateMachine.CurrentState);
            // The wait shown is the 90-minute video cooldown.
            AssertTimeLeft(TimeSpan.FromHours(1.5), video.AvailableInText.text);
            // Moving the next video time to now makes the button usable again after a refresh.
            Warehouse.WarehouseData.NextVideoRewardTime = DateTime.UtcNow;
            Refresh(23);
            Assert.True(video.VideoButton.interactable);

            Assert.Contains("OfferElements[3]/PriceText: \"7.99 EUR\"", Screen);
            // The last money pack fails when unpaid and leaves the gems at 160.
            Click("OfferElements[3]/BuyButton");
            Assert.Equal("Purchase failed.", Notification);
            Assert.Equal(160, Warehouse.GetCargoAmount(CargoType.Gem));
        }
    }
}
