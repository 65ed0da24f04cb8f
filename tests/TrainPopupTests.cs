using System;
using System.Linq;
using Game.Behaviour.UI.Popups.PowerUpPopup;
using Game.Behaviour.UI.Popups.StatInfoPopup;
using Game.Behaviour.UI.Popups.TrainPopup;
using Game.Model;
using Game.Model.Player;
using Game.Presentation.UI;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The train popup from the HUD: boosts, stats, upgrades, stat info and the power-up.
    /// </summary>
    public class TrainPopupTests : UiTest
    {
        /// <summary>
        /// Returns the train popup component itself, so tests read level, price and title texts
        /// directly rather than through Screen.
        /// </summary>
        private static TrainPopupBehaviour OpenStats()
        {
            Click("TrainStatsButton");
            // The buttons' hold behaviour starts a frame later.
            Frames(1);
            return Popup<TrainPopupBehaviour>();
        }

        [Fact]
        public void TheBoostsTabActivatesEachBoostAndShowsItsActiveOrWaitingTime()
        {
            StartAtTheHud();
            // With durability fixed at 100, the 400 asserted after the boosts shows what the
            // maintenance boost added.
            Warehouse.WarehouseData.CurrentDurability = 100;
            Click("BoostsButton");
            var popup = Popup<TrainPopupBehaviour>();
            var states = new[] { popup.MaintenanceBoostStateMachineComponent, popup.CargoBoostStateMachineComponent, popup.SpeedBoostStateMachineComponent };
            Assert.All(states, x => Assert.Equal("Ready", x.CurrentState));

            Click("MaintenanceBoostButton");
            Click("CargoBoostButton");
            Click("SpeedBoostButton");
            // Runs up to a frame number divisible by 17, when the state machines and time texts
            // update.
            Refresh(17);

            Assert.Equal(400, Warehouse.CurrentDurability);
            Assert.All(states, x => Assert.Equal("Active", x.CurrentState));
            // The speed boost was just activated, so about 30 minutes show; AssertTimeLeft accepts
            // 3 s less to 1 s more.
            AssertTimeLeft(TimeSpan.FromMinutes(30), popup.SpeedBoostTimeText.text);

            var cargo = Warehouse.GetBoostData(BoostType.CargoCrew);
            // Puts the cargo boost 40 minutes after activation, with its next activation 1.5 h
            // after that, so it stands in its waiting state.
            var activation = DateTime.UtcNow.AddMinutes(-40);
            cargo.ActivationTime = activation;
            cargo.NextActivationTime = activation.AddHours(1.5);
            Click("CargoBoostButton");
            Refresh(17);

            // A press while waiting changes nothing: the activation time stays, and the text shows
            // 90 − 40 = 50 minutes to the next activation.
            Assert.Equal(activation, cargo.ActivationTime);
            Assert.Equal("Wait", popup.CargoBoostStateMachineComponent.CurrentState);
            AssertTimeLeft(TimeSpan.FromMinutes(50), popup.CargoBoostTimeText.text);
        }

        [Fact]
        public void AnUpgradePaysItsTwoPricesUpToTheLastLevel()
        {
            StartAtTheHud();
            // Set before the popup opens, so it builds at level 9 and a single upgrade reaches
            // 10/10.
            Train.TrainData.GetUpgradeData(StatType.CargoBonus).UpgradeLevel = 9;
            var popup = OpenStats();
            Assert.Contains("CargoValue: \"95/min\"", Screen);
            // The price is read before the purchase, because buying changes it to the next level's
            // price.
            var price = Train.GetUpgradePrice(StatType.Speed);
            Assert.Equal(price.Select(x => x.Amount.ToString()), popup.SpeedPrices.Item.Take(2).Select(x => x.ValueText.text));

            Click("UpgradeSpeedButton");

            // Each priced material is expected at 500 minus its amount, so the assertion takes 500
            // as each one's stock before the purchase.
            Assert.All(price, x => Assert.Equal(500 - x.Amount, Warehouse.GetCargoAmount(x.Id)));
            Assert.Contains("SpeedValue: \"65 mph\"", Screen);
            Assert.Equal("1/10", popup.SpeedLevel.text);

            Click("UpgradeCargoButton");
            Assert.Equal("10/10", popup.CargoLevel.text);
            // At the last level the button is disabled and its parent's state machine shows
            // MaxedOut.
            Assert.False(popup.UpgradeCargoButton.interactable);
            Assert.Equal("MaxedOut", popup.UpgradeCargoButton.transform.parent.GetComponent<StateMachineComponent>().CurrentState);
        }

        [Fact]
        public void HoldingRepeatsAnUpgradeAtEachLevelsPriceAndAShortageSaysNotEnoughResources()
        {
            StartAtTheHud();
            // Keeps the simulation from changing the materials set below, so the spent sums match
            // exactly.
            StopTheRun();
            var popup = OpenStats();
            // The live array: writes here change the warehouse directly, and the final checks read
            // it after the purchases.
            var materials = Warehouse.WarehouseData.CargoAmounts;
            void SetMaterials(double amount)
            {
                for (var i = 0; i < 5; i++)
                {
                    materials[i] = amount;
                }
            }

            SetMaterials(5000);
            var spent = new double[5];
            var price = Train.GetUpgradePrice(StatType.Speed);
            // Adds the price just charged, then reads the next level's price, so each level is
            // counted at its own price.
            void Pay()
            {
                price.ForEach(x => spent[(int)x.Id] += x.Amount);
                price = Train.GetUpgradePrice(StatType.Speed);
            }

            // Held 2 s: an upgrade each 0.3 s, then the press that the release makes.
            Assert.True(StandInPlayer.Screen.Hold("UpgradeSpeedButton", () =>
            {
                // 60 frames at 1/30 s make the 2 s hold.
                for (var i = 0; i < 60; i++)
                {
                    var level = popup.SpeedLevel.text;
                    Frames(1);
                    // A changed level text marks an upgrade on that frame, so Pay records the
                    // price of the level just bought.
                    if (popup.SpeedLevel.text != level)
                    {
                        Pay();
                    }
                }
            }));
            // Hold returns after the release, so the upgrade the release makes is counted here: 2
            // s / 0.3 s gives 6 upgrades, plus 1 makes 7/10 from 0.
            Pay();

            Assert.Equal("7/10", popup.SpeedLevel.text);
            // Each of the five materials must equal 5000 minus what its prices summed to.
            Assert.Equal(spent.Select(x => 5000 - x), materials.Take(5));
            // Released, it repeats no more.
            Frames(30);
            Assert.Equal("7/10", popup.SpeedLevel.text);

            // The test takes 50 of each as below the next price, so the hold buys nothing, shows
            // the notice and leaves every material at 50.
            SetMaterials(50);
            StandInPlayer.Screen.Hold("UpgradeSpeedButton", () => Frames(30));
            Assert.Equal("Not enough resources.", Notification);
            Assert.Equal("7/10", popup.SpeedLevel.text);
            Assert.All(materials.Take(5), x => Assert.Equal(50, x));
        }

        [Theory]
        [InlineData("InfoPowerButton", "Power", "Power: Number of wagons")]
        [InlineData("InfoDurabilityButton", "Durability", "Durability: hom much Wear")]
        [InlineData("InfoWearButton", "Wear", "Wear: how fast")]
        public void EachStatsInfoButtonExplainsItsStat(string button, string title, string content)
        {
            StartAtTheHud();
            OpenStats();

            Click(button);

            // TopPopup is the last visible popup, so the info popup must open above the train
            // popup.
            var info = Assert.IsType<StatInfoPopupBehaviour>(TopPopup);
            Assert.Equal(title, info.Title.text);
            // Only the start of the content is compared.
            Assert.StartsWith(content, info.Content.text);
        }

        [Fact]
        public void PowerUpIsConfirmedOnceTheDistanceIsReachedAndTakesTheNextLevel()
        {
            StartAtTheHud();
            StopTheRun();
            // At distance 4 the confirm button stays hidden; at 5 it shows after a refresh.
            Warehouse.WarehouseData.CurrentDistance = 4;
            var popup = OpenStats();

            Click("ResetProgressButton");

            var powerUp = Assert.IsType<PowerUpPopupBehaviour>(TopPopup);
            var gains = new[] { powerUp.PowerValue, powerUp.SpeedValue, powerUp.DurabilityValue, powerUp.CargoValue, powerUp.WearValue };
            // The gains read in order: power, speed, durability, cargo, wear.
            Assert.Equal("+1 +10 +100 +50 +2", string.Join(" ", gains.Select(x => x.text)));
            Assert.False(powerUp.ConfirmButton.gameObject.activeSelf);

            Warehouse.WarehouseData.CurrentDistance = 5;
            // Waits for the frame divisible by 23, when the power-up popup rechecks the distance
            // and shows its confirm button.
            Refresh(23);
            Click("ConfirmButton");

            Assert.Equal(2, Train.Level);
            // Confirming closes the power-up, so the same train popup is on top again, retitled
            // for level 2.
            Assert.Same(popup, TopPopup);
            Assert.Equal("Driver <color=#FFC63B>Level 2", popup.Title.text);
            Assert.Equal("2/10", popup.PowerLevel.text);
        }
    }
}
