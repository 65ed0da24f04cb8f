/*
 * Checks the model's rules on a GameModelContext set up by the ModelTest base, reached through
 * Train, Warehouse and Model. Save tests call SaveModel and then build a second GameModelContext,
 * which loads from PlayerPrefs, so its state can be compared with the first. Simulation tests move
 * WarehouseData.LastSimulatedSecond into the past and call Simulate, which must replay the missing
 * time. The expected values show the rates: durability wears by DurabilityLoss per minute,
 * distance grows by Speed per hour, and cargo grows by GetCargo per minute. The remaining tests
 * cover repair, upgrades and levelling up, starting from 500 of each material.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Model;
using Game.Model.Player;
using Tests.Support;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game model as GameModelContext builds it: a new game, a saved one, and the rules of
    /// running, upgrading and powering up.
    /// </summary>
    public class ModelTests : ModelTest
    {
        [Fact]
        public void FirstStartMakesTheNewTrainAndWarehouse()
        {
            Assert.True(Warehouse.IsNewGame);
            Assert.Equal(1, Train.Level);
            Assert.Equal(14, Train.Locomotive.LocoDef.Id);
            Assert.Equal(new[] { 44, 30, 15, 16, 8 }, Train.Wagons.Select(x => x.WagonDef.Id));
            Assert.Equal(new[] { 21, 46 }, Warehouse.Locomotives.Select(x => x.LocoDef.Id).OrderBy(x => x));
            Assert.Equal(2, Warehouse.Wagons.Count);
            // Five materials start at 500 each; the sixth entry is gems, at 150.
            Assert.Equal(new double[] { 500, 500, 500, 500, 500, 150 }, Warehouse.CargoAmounts);
            Assert.Equal(Train.Durability, Warehouse.CurrentDurability);
            // A new warehouse holds two next prices for wagons and two for locomotives.
            Assert.Equal(2, Warehouse.NextWagonPrice.Count);
            Assert.Equal(2, Warehouse.NextLocomotivePrice.Count);
        }

        [Fact]
        public void SavedGameBringsBackTrainWarehouseAndShop()
        {
            // Train, warehouse, boost and shop are each changed before saving, so the loaded copy
            // can be checked on every part.
            Train.Upgrade(StatType.Speed);
            Warehouse.ActivateBoost(BoostType.CargoCrew);
            var boost = Warehouse.GetBoostData(BoostType.CargoCrew);
            var wagon = Warehouse.BuyPack(0);
            // This moment yields a Wagons offer whose CreatedAt is the date part of the time
            // given.
            Model.ShopModel.UpdateSpecialOffer(new DateTime(2026, 12, 16, 12, 0, 0));
            Model.SaveModel();

            // Building a new context reads the save back from PlayerPrefs.
            var loaded = new GameModelContext();

            Assert.False(loaded.WarehouseModel.IsNewGame);
            Assert.Equal(1, loaded.TrainModel.TrainData.GetUpgradeData(StatType.Speed).UpgradeLevel);
            Assert.Equal(Train.Speed, loaded.TrainModel.Speed);
            Assert.Equal(Warehouse.CargoAmounts, loaded.WarehouseModel.CargoAmounts);
            // The bought pack's wagon is found by its score and by a definition whose id equals
            // its AssetId.
            Assert.Contains(loaded.WarehouseModel.Wagons, x => x.WagonScore == wagon.WagonScore && x.WagonDef.Id == wagon.AssetId);
            var loadedBoost = loaded.WarehouseModel.GetBoostData(BoostType.CargoCrew);
            Assert.Equal(boost.ActivationTime, loadedBoost.ActivationTime);
            Assert.Equal(boost.NextActivationTime, loadedBoost.NextActivationTime);
            var offer = loaded.ShopModel.ShopData.SpecialOffer;
            Assert.Equal(SpecialOfferDefinition.SpecialOfferType.Wagons, offer.Type);
            Assert.Equal(new DateTime(2026, 12, 16), offer.CreatedAt);
            Assert.All(offer.Wagons, x => Assert.Equal(x.AssetId, x.WagonDef.Id));
        }

        [Fact]
        public void ASaveWhoseWagonCannotBeRestoredStartsANewTrainAndWarehouse()
        {
            Train.Upgrade(StatType.Speed);
            Model.SaveModel();
            // The wagon's asset is gone, and it has no stat to choose another by.
            var train = JsonUtility.FromJson<TrainData>(PlayerPrefs.GetString(TrainModel.PLAYER_PREFS_TRAIN_MODEL_KEY));
            // The replacement item has no stats and uses asset id 9999.
            train.Wagons[0] = new Item(RarityType.Common, new List<StatData>(), 9999);
            PlayerPrefs.SetString(TrainModel.PLAYER_PREFS_TRAIN_MODEL_KEY, JsonUtility.ToJson(train));
            var warehouse = JsonUtility.FromJson<WarehouseData>(PlayerPrefs.GetString(WarehouseModel.PLAYER_PREFS_WAREHOUSE_MODEL_KEY));
            // The same broken item goes into the warehouse save, so both saves refer to it.
            warehouse.Wagons[0] = train.Wagons[0];
            PlayerPrefs.SetString(WarehouseModel.PLAYER_PREFS_WAREHOUSE_MODEL_KEY, JsonUtility.ToJson(warehouse));

            // Loading falls back to a new game: the speed upgrade is lost, the default wagons
            // return, and the warehouse's two wagons have definitions again.
            var loaded = new GameModelContext();

            Assert.Equal(0, loaded.TrainModel.TrainData.GetUpgradeData(StatType.Speed).UpgradeLevel);
            Assert.Equal(new[] { 44, 30, 15, 16, 8 }, loaded.TrainModel.Wagons.Select(x => x.WagonDef.Id));
            Assert.True(loaded.WarehouseModel.IsNewGame);
            Assert.Equal(2, loaded.WarehouseModel.Wagons.Count(x => x.WagonDef != null));
        }

        [Fact]
        public void SimulateCatchesUpTheClosedTimeInOneStep()
        {
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow.AddSeconds(-60);
            var durability = Warehouse.CurrentDurability;

            Warehouse.Simulate();

            // Sixty seconds at DurabilityLoss per minute cost one DurabilityLoss, add Speed/60 of
            // distance and one minute's wood cargo, while gems stay at 150.
            Assert.Equal(durability - Train.DurabilityLoss, Warehouse.CurrentDurability, 3);
            Assert.Equal(Train.Speed / 60.0, Warehouse.CurrentDistance, 3);
            Assert.Equal(500 + Train.GetCargo(CargoType.Wood), Warehouse.GetCargoAmount(CargoType.Wood), 3);
            Assert.Equal(150, Warehouse.GetCargoAmount(CargoType.Gem));
            // Afterwards, LastSimulatedSecond has caught up to within a second of now.
            Assert.True(DateTime.UtcNow - Warehouse.LastSimulatedSecond < TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void SimulateRunsOnlyAsLongAsDurabilityLasts()
        {
            // Ten seconds of durability, five minutes closed.
            Warehouse.WarehouseData.CurrentDurability = Train.DurabilityLoss / 6.0;
            // Ten seconds at Speed per hour give the Speed/360 distance expected below; the
            // remaining time adds nothing.
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow.AddMinutes(-5);

            Warehouse.Simulate();

            Assert.Equal(0, Warehouse.CurrentDurability, 3);
            Assert.Equal(Train.Speed / 360.0, Warehouse.CurrentDistance, 3);

            // With durability at zero, five more seconds add no distance.
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow.AddSeconds(-5);
            var distance = Warehouse.CurrentDistance;
            Warehouse.Simulate();
            Assert.Equal(distance, Warehouse.CurrentDistance);

            // A tenth of a second's wear left as a boost ends: its last second takes durability
            // below zero, and the five minutes after it give nothing back.
            var now = DateTime.UtcNow;
            // One second's wear is DurabilityLoss/60, and this is a tenth of it. After one full
            // second, DurabilityLoss/600 - DurabilityLoss/60 gives the expected
            // -0.9·DurabilityLoss/60, and the distance grows by exactly one second's Speed/3600.
            Warehouse.WarehouseData.CurrentDurability = Train.DurabilityLoss / 600.0;
            Warehouse.WarehouseData.LastSimulatedSecond = now.AddMinutes(-5);
            Warehouse.GetBoostData(BoostType.CargoCrew).ActivationTime = now.AddMinutes(-35);
            Warehouse.Simulate();
            Assert.Equal(-Train.DurabilityLoss * 0.9 / 60, Warehouse.CurrentDurability, 3);
            Assert.Equal(distance + Train.Speed / 3600.0, Warehouse.CurrentDistance, 6);
        }

        [Fact]
        public void BoostsAreSimulatedSecondBySecond()
        {
            // All three boosts start with the ten simulated seconds.
            var start = DateTime.UtcNow.AddSeconds(-10);
            Warehouse.WarehouseData.LastSimulatedSecond = start;
            Warehouse.GetBoostData(BoostType.CargoCrew).ActivationTime = start;
            Warehouse.GetBoostData(BoostType.Navigator).ActivationTime = start;
            Warehouse.GetBoostData(BoostType.RepairCrew).ActivationTime = start;
            var durability = Warehouse.CurrentDurability;

            Warehouse.Simulate();

            // LastSimulatedSecond advances by exactly ten whole seconds.
            Assert.Equal(start.AddSeconds(10), Warehouse.LastSimulatedSecond);
            // Durability is unchanged, distance runs at double speed (2·Speed·10/3600), and coal
            // grows at twice its rate (2·GetCargo·10/60).
            Assert.Equal(durability, Warehouse.CurrentDurability);
            Assert.Equal(2 * Train.Speed * 10 / 3600.0, Warehouse.CurrentDistance, 3);
            Assert.Equal(500 + 2 * Train.GetCargo(CargoType.Coal) * 10 / 60.0, Warehouse.GetCargoAmount(CargoType.Coal), 3);
        }

        [Fact]
        public void RepairAndTheTimesLeft()
        {
            Warehouse.WarehouseData.CurrentDurability = Train.Durability / 2.0;
            // Half the maximum divided by DurabilityLoss per minute gives minutes, and times 60
            // gives the seconds left, compared to whole seconds.
            Assert.Equal(Train.Durability / 2.0 / Train.DurabilityLoss * 60, Warehouse.RemainingTimeInSeconds.TotalSeconds, 0);
            // 5 minutes of distance at base speed, all of it still to go.
            Assert.Equal(TimeSpan.FromHours((double)Train.NextLevelDistance / Train.Speed).TotalSeconds, Warehouse.GetTimeToLevelUp().TotalSeconds, 0);

            // Repair refills durability to the train's full maximum.
            Warehouse.Repair();

            Assert.Equal(Train.Durability, Warehouse.CurrentDurability);
        }

        [Fact]
        public void TheNavigatorHalvesTheTimeToLevelUpWhileItRuns()
        {
            Warehouse.ActivateBoost(BoostType.Navigator);
            // LastSimulatedSecond is reset to now so the estimate starts from the current clock.
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow;

            // The boost lasts 30 minutes, longer than the 2.5 boosted minutes the level needs.
            Assert.Equal(TimeSpan.FromHours((double)Train.NextLevelDistance / Train.Speed / 2).TotalSeconds, Warehouse.GetTimeToLevelUp().TotalSeconds, 0);
        }

        [Fact]
        public void UpgradePaysRaisesTheLevelKeepsTheDurabilityShareAndRollsTheNextPrice()
        {
            // Durability starts at half the maximum, so after the upgrade it must still be half of
            // the new, larger maximum.
            Warehouse.WarehouseData.CurrentDurability = Train.Durability / 2.0;
            var price = Train.GetUpgradePrice(StatType.Durability);
            var durability = Train.Durability;

            Assert.True(Train.CanUpgrade(StatType.Durability));
            Train.Upgrade(StatType.Durability);

            // Each price entry is taken from that material's starting 500.
            Assert.All(price, x => Assert.Equal(500 - x.Amount, Warehouse.GetCargoAmount(x.Id)));
            Assert.Equal(durability + Train.BaseDurabilityUpgrade, Train.Durability);
            Assert.Equal(Train.Durability / 2.0, Warehouse.CurrentDurability, 6);
            // The next price is a different list object from the one read before the upgrade.
            Assert.NotSame(price, Train.GetUpgradePrice(StatType.Durability));
        }

        [Fact]
        public void UpgradeNeedsTheCargoAndStopsAtTheMaxLevel()
        {
            // The first four materials are emptied: CanUpgrade refuses, and Upgrade returns
            // without raising the speed value.
            Warehouse.WarehouseData.CargoAmounts[0] = Warehouse.WarehouseData.CargoAmounts[1] = 0;
            Warehouse.WarehouseData.CargoAmounts[2] = Warehouse.WarehouseData.CargoAmounts[3] = 0;
            Assert.False(Train.CanUpgrade(StatType.Speed));
            Train.Upgrade(StatType.Speed);
            Assert.Equal(0, Train.GetUpgradeValue(StatType.Speed));

            for (var i = 0; i < 5; i++)
            {
                Warehouse.WarehouseData.CargoAmounts[i] = 1000000;
            }

            var max = Train.GetMaxUpgradeLevelForStat(StatType.Speed);
            // Two calls beyond the maximum level must not raise the value past
            // max·BaseSpeedUpgrade.
            for (var i = 0; i < max + 2; i++)
            {
                Train.Upgrade(StatType.Speed);
            }

            Assert.True(Train.IsMaxUpgradeLevel(StatType.Speed));
            Assert.Equal(max * Train.BaseSpeedUpgrade, Train.GetUpgradeValue(StatType.Speed));
        }

        [Fact]
        public void LevelUpTakesTheNextLevelAndResetsUpgradesAndWarehouse()
        {
            Train.Upgrade(StatType.CargoBonus);
            Warehouse.WarehouseData.CurrentDistance = Train.NextLevelDistance;
            // The level 2 definition is read before LevelUp, so its distance can be compared with
            // the new target.
            var next = Model.Definitions.GetMainDefinition(2);

            Train.LevelUp();

            // Level up resets the upgrades and the distance, refills durability to the new
            // maximum, and leaves Power below its maximum level.
            Assert.Equal(2, Train.Level);
            Assert.Equal(next.Distance, Train.NextLevelDistance);
            Assert.Equal(0, Train.GetUpgradeValue(StatType.CargoBonus));
            Assert.Equal(0, Warehouse.CurrentDistance);
            Assert.Equal(Train.Durability, Warehouse.CurrentDurability);
            Assert.False(Train.IsMaxUpgradeLevel(StatType.Power));
        }
    }
}
