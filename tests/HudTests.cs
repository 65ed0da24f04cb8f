/*
 * Drives the HUD through the UiTest helpers: StartAtTheHud reaches it, Click and Frames act and
 * let the game run, Screen is a text dump of the visible UI, and Hud gives direct access to the
 * widgets. Tests usually write WarehouseData fields directly and then call Refresh, so the HUD
 * redraws from the model before its text and images are checked. StopTheRun comes first wherever
 * durability or distance must stay where the test put them. Countdown texts are checked through
 * AssertTimeLeft against spans worked out from the model's rates.
 */
using System;
using Game.Behaviour.UI.Popups.OptionsPopup;
using Game.Behaviour.UI.Popups.TrainPopup;
using Game.Model;
using Game.Model.Player;
using Game.Presentation.UI.Popups.ShopPopup;
using Game.Presentation.UI.Popups.WarehousePopup;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The HUD over the running train: what it shows, its buttons and the popups it opens.
    /// </summary>
    public class HudTests : UiTest
    {
        /// <summary>
        /// Each row gives the button to press, the popup type expected on top, and a text that must
        /// appear in the screen dump while that popup is open.
        /// </summary>
        [Theory]
        [InlineData("ShopButton", typeof(ShopPopupBehaviour), "state RollingStack")]
        [InlineData("GemShopButton", typeof(ShopPopupBehaviour), "state GemShop")]
        [InlineData("WarehouseButton", typeof(WarehousePopupBehaviour), "state Locomotive")]
        [InlineData("BoostsButton", typeof(TrainPopupBehaviour), "state Boosts")]
        [InlineData("TrainStatsButton", typeof(TrainPopupBehaviour), "state Stats")]
        [InlineData("OptionsButton", typeof(OptionsPopupBehaviour), "SoundOff")]
        public void EachButtonOpensItsPopupWhichHidesTheWorldUntilItsCloseButton(string button, Type popup, string shown)
        {
            StartAtTheHud();

            Click(button);
            // Ten frames let the popup appear before anything is checked.
            Frames(10);

            Assert.IsType(popup, TopPopup);
            Assert.Contains(shown, Screen);
            // While the popup is open the world is hidden, and closing it brings the world back.
            AssertWorldShown(false);
            Click("CloseButton");
            Assert.Null(TopPopup);
            AssertWorldShown(true);
        }

        [Fact]
        public void TheHudShowsMaterialsProgressBoostsAndMarks()
        {
            StartAtTheHud();
            Warehouse.ActivateBoost(BoostType.Navigator);
            Warehouse.ActivateBoost(BoostType.RepairCrew);
            // Boosts count from the simulation's clock, which may lag up to a second.
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow;
            Warehouse.WarehouseData.CurrentDistance = 2.5;
            Warehouse.WarehouseData.CurrentDurability = 50;
            // Index 1 is shown as coal, and 1234.9 must show as "1234", so the amount is cut off
            // rather than rounded.
            Warehouse.WarehouseData.CargoAmounts[1] = 1234.9;
            Refresh(13);
            Refresh(17);

            var screen = Screen;
            Assert.Contains("MaterialsPanel/MaterialCoal/ValueText: \"1234\"", screen);
            Assert.Contains("DistanceText: \"2.5/5\"", screen);
            Assert.Contains("DurabilityText: \"50/400\"", screen);
            Assert.Contains("BoostCountText: \"1\"", screen);
            // The fill is the distance share: 2.5 of the level's 5 gives 0.5.
            Assert.Equal(0.5f, Hud.DistanceProgress.fillAmount, 2);
            // At twice 60 an hour 2.5 take 75 s; 50 durability at 40 a minute lasts 75 s, after the crew's 30 min.
            AssertTimeLeft(TimeSpan.FromSeconds(75), Hud.DistanceRemainingText.text);
            AssertTimeLeft(TimeSpan.FromSeconds(75 + 1800), Hud.DurabilityRemainingText.text);
            Assert.True(Hud.DurabilityLockIcon.gameObject.activeSelf);
            // The video reward mark shows here; once NextVideoRewardTime is an hour ahead, it is
            // hidden.
            Assert.True(Hud.GemVideoRewardMark.activeSelf);
            Assert.False(Hud.PowerUpNotify.activeSelf);

            // With a third boost active, the count text hides and the cargo boost fill is full.
            Warehouse.ActivateBoost(BoostType.CargoCrew);
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow;
            Warehouse.WarehouseData.NextVideoRewardTime = DateTime.UtcNow.AddHours(1);
            Refresh(13);

            Assert.False(Hud.BoostCountText.gameObject.activeSelf);
            Assert.Equal(1f, Hud.CargoBoostFill.fillAmount, 2);
            Assert.False(Hud.GemVideoRewardMark.activeSelf);
        }

        [Theory]
        [InlineData(361, false)]
        [InlineData(360, true)]
        public void RepairIsOfferedAtNinetyPercentDurabilityOrLessAndRefillsIt(double durability, bool offered)
        {
            StartAtTheHud();
            StopTheRun();
            Warehouse.WarehouseData.CurrentDurability = durability;
            Refresh(13);

            // The result of Screen.Click must equal offered, so a click on a repair button that is
            // not offered reports failure.
            Assert.Equal(offered, StandInPlayer.Screen.Click("RepairButton"));
            Frames(1);

            // A repair refills to 400; without one, durability keeps the value the test set.
            Assert.Equal(offered ? 400 : durability, Warehouse.CurrentDurability);
            // Afterwards the button is never interactable: the train is either full or still above
            // the threshold.
            Assert.False(Hud.RepairButton.interactable);
        }

        [Fact]
        public void LevelUpIsOfferedOnceTheDistanceIsReachedAndResetStartsAnew()
        {
            StartAtTheHud();
            StopTheRun();
            // A distance of 4.9, short of the level's 5, neither enables the button nor shows the
            // notify mark.
            Warehouse.WarehouseData.CurrentDistance = 4.9;
            Refresh(13);
            Assert.False(Hud.LevelUpButton.interactable);
            Assert.False(Hud.PowerUpNotify.activeSelf);

            Warehouse.WarehouseData.CurrentDistance = 5;
            Refresh(13);
            Assert.True(Hud.PowerUpNotify.activeSelf);
            Click("LevelUpButton");

            // Level 2 brings a maximum durability of 500 and a 20 distance target, and the
            // distance starts again from 0.0.
            Assert.Equal(2, Train.Level);
            Assert.Equal(500, Warehouse.CurrentDurability);
            Refresh(13);
            Assert.Contains("DistanceText: \"0.0/20\"", Screen);
            Assert.False(Hud.LevelUpButton.interactable);

            // The pack bought before Reset does not survive it: the warehouse goes back to two
            // locomotives and 150 gems, the amounts of a new game.
            Warehouse.BuyPack(3);
            Click("ResetButton");
            Refresh(17);
            Assert.Equal(1, Train.Level);
            Assert.Equal(2, Warehouse.Locomotives.Count);
            Assert.Contains("MaterialsPanel/MaterialGem/ValueText: \"150\"", Screen);
        }

        [Fact]
        public void LevelUpIsNotOfferedAtTheLastLevelWhateverTheDistance()
        {
            StartAtTheHud();
            StopTheRun();
            // Levels are raised through the model directly until level 10, bypassing the button.
            while (Train.Level < 10)
            {
                Train.LevelUp();
            }

            // Even a distance far past any target leaves the button disabled at level 10, and a
            // click on it fails.
            Warehouse.WarehouseData.CurrentDistance = 500.5;
            Refresh(13);

            Assert.Contains("LevelUpButton: [button, disabled]", Screen);
            Assert.False(StandInPlayer.Screen.Click("LevelUpButton"));
            Assert.Equal(10, Train.Level);
        }

        [Theory]
        [InlineData("DistanceTooltipButton", "Distance")]
        [InlineData("DurabilityTooltipButton", "Durability")]
        [InlineData("MaterialGem/TooltipButton", "Gem")]
        public void ATooltipFloatsItsNameForTwoSeconds(string button, string text)
        {
            StartAtTheHud();

            Click(button);
            // At 55 frames the notification still shows the name; 6 frames later it is gone.
            Frames(55);
            Assert.Equal(text, Notification);
            Frames(6);
            Assert.Null(Notification);
        }

        [Fact]
        public void TheSpecialOfferButtonCountsDownAndHidesOnceTheOfferIsOver()
        {
            StartAtTheHud();
            SetOffer(SpecialOfferDefinition.SpecialOfferType.Gems);

            Assert.True(Hud.SpecialOfferButton.gameObject.activeSelf);
            // The countdown shows the offer's expiration minus the current local time.
            AssertTimeLeft(Model.ShopModel.GetSpecialOfferExpirationTime() - DateTime.Now, Hud.SpecialOfferRemainingText.text);

            var offer = Model.ShopModel.ShopData.SpecialOffer;
            offer.CreatedAt = DateTime.Now.Date;
            // An offer that expired a minute ago hides both the button and its countdown after the
            // next Refresh.
            offer.ExpireAt = DateTime.Now.AddMinutes(-1);
            Refresh(13);

            Assert.False(Hud.SpecialOfferButton.gameObject.activeSelf);
            Assert.False(Hud.SpecialOfferRemainingText.gameObject.activeSelf);
        }
    }
}
