/*
 * Exercises the warehouse, train and shop models directly, with no UI: each case starts from the
 * fresh model the base class gives, edits its saved data where the case needs it, and checks what
 * purchases, wagon and locomotive moves, boosts and the daily offer do to cargo amounts and item
 * lists. The starting amounts carry through the numbers: each priced cargo starts at 500, and gem
 * purchases start from 150, since a 250-gem pack makes 400. Offer cases pass explicit local times,
 * so the weekday and the hour decide which offer appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Model;
using Game.Model.Player;
using Tests.Support;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Packs, equipment, boosts and the daily special offers, on the model as GameModelContext builds it.
    /// </summary>
    public class PacksAndOffersTests : ModelTest
    {
        [Fact]
        public void BuyPackPaysAndAddsTheGeneratedItem()
        {
            // The price is read before buying; BuyPack(0) pays it from cargo and returns the new
            // wagon.
            var price = Warehouse.NextWagonPrice;

            var wagon = Warehouse.BuyPack(0);

            // Each priced cargo started at 500, so a price entry of 120 wood, for example, must
            // leave 380.
            Assert.All(price, x => Assert.Equal(500 - x.Amount, Warehouse.GetCargoAmount(x.Id)));
            Assert.Contains(wagon, Warehouse.Wagons);
            Assert.Equal(wagon.AssetId, wagon.WagonDef.Id);
            // Buying puts a new price list in place instead of editing the old one, so the
            // captured list still holds what was paid.
            Assert.NotSame(price, Warehouse.NextWagonPrice);

            // Pack 3 is paid in gems: 150 at the start minus 100 leaves the 50 checked below.
            var locomotive = Warehouse.BuyPack(3);

            Assert.Equal(50, Warehouse.GetCargoAmount(CargoType.Gem));
            Assert.Contains(locomotive, Warehouse.Locomotives);
            // A bought locomotive's power is rolled within its definition's range, both ends
            // included.
            Assert.InRange(locomotive.GetStatValue(StatType.Power), locomotive.LocoDef.PowerRangeMin, locomotive.LocoDef.PowerRangeMax);
        }

        [Fact]
        public void AGoldenCrateNeverRollsTheRaritiesItsChancesPutAtZero()
        {
            // This gives enough gems for 500 crates at 50 each; seeding Unity's random generator
            // makes the rolls the same on every run.
            Warehouse.WarehouseData.CargoAmounts[(int)CargoType.Gem] = 1000000;
            UnityEngine.Random.InitState(7);

            var rarities = Enumerable.Range(0, 500).Select(_ => Warehouse.BuyPack(1).Rarity).ToList();

            Assert.DoesNotContain(RarityType.Common, rarities);
            Assert.DoesNotContain(RarityType.Rare, rarities);
        }

        [Theory]
        [InlineData(0)]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        public void BuyPackWithoutEnoughGivesNothingAndTakesNothing(int pack)
        {
            // Slots 0 to 5 all get 10, which is below every pack price. The check afterwards
            // expects every cargo amount to still read 10, so a failed purchase must take no
            // partial payment.
            for (var i = 0; i < 6; i++)
            {
                Warehouse.WarehouseData.CargoAmounts[i] = 10;
            }

            var wagons = Warehouse.Wagons.Count;
            var locomotives = Warehouse.Locomotives.Count;

            // A purchase that cannot be paid returns null instead of an item.
            Assert.Null(Warehouse.BuyPack(pack));

            Assert.All(Warehouse.CargoAmounts, x => Assert.Equal(10, x));
            Assert.Equal(wagons, Warehouse.Wagons.Count);
            Assert.Equal(locomotives, Warehouse.Locomotives.Count);
        }

        [Fact]
        public void WagonsFitThePowerAndSwapWithTheWarehouse()
        {
            // Power 6 caps the train at six wagons and it starts with one fewer, so the first add
            // fills it and the second is refused, leaving that wagon in the warehouse.
            Assert.Equal(6, Train.Power);
            var spare = Warehouse.Wagons[0];
            var other = Warehouse.Wagons[1];

            Train.AddWagon(spare);
            Train.AddWagon(other);

            Assert.Equal(6, Train.Wagons.Count);
            Assert.DoesNotContain(spare, Warehouse.Wagons);
            Assert.Contains(other, Warehouse.Wagons);

            var first = Train.Wagons[0];
            // Swapping puts the warehouse wagon into slot 0 and sends the wagon it replaced back
            // to the warehouse.
            Train.SwapWagon(0, other);

            Assert.Same(other, Train.Wagons[0]);
            Assert.Contains(first, Warehouse.Wagons);
            // Slot 6 is past the last of six wagons, so the swap changes nothing and the wagon
            // stays in the warehouse.
            Train.SwapWagon(6, first);
            Assert.Contains(first, Warehouse.Wagons);
        }

        [Fact]
        public void AWeakerLocomotiveSendsTheWagonsBeyondItsPowerBack()
        {
            Train.AddWagon(Warehouse.Wagons[0]);
            // Durability is set to a quarter of the maximum; the new locomotive must keep that
            // fraction, not the absolute value.
            Warehouse.WarehouseData.CurrentDurability = Train.Durability / 4.0;
            var last = Train.Wagons[5];
            var old = Train.Locomotive;
            // This is a Common locomotive with no stats; once it is set, the train holds only five
            // wagons.
            var weak = new Item(RarityType.Common, new List<StatData>(), 21);

            // The wagons beyond the new power, counted from the end, go back to the warehouse, as
            // does the replaced locomotive.
            Train.SetLocomotive(weak);

            Assert.Same(weak, Train.Locomotive);
            Assert.Equal(5, Train.Wagons.Count);
            Assert.Contains(last, Warehouse.Wagons);
            Assert.Contains(old, Warehouse.Locomotives);
            // This is compared to six decimal places against the new maximum: a new maximum of 80,
            // for example, must leave 20.
            Assert.Equal(Train.Durability / 4.0, Warehouse.CurrentDurability, 6);
        }

        [Fact]
        public void GemPacksAddTheirGemsAndTheVideoOneWaits()
        {
            // Definition 2 is a 250-gem pack, so 150 + 250 = 400, and it leaves the video timer in
            // the past.
            Warehouse.AddGemPack(Model.Definitions.GetGemShopDefinition(2));
            Assert.Equal(400, Warehouse.GetCargoAmount(CargoType.Gem));
            Assert.True(Warehouse.WarehouseData.NextVideoRewardTime < DateTime.UtcNow);

            // Definition 0 is the video reward: it adds 10 gems and starts a 90-minute wait. The
            // 89-minute lower bound allows for time passing during the call.
            Warehouse.AddGemPack(Model.Definitions.GetGemShopDefinition(0));

            Assert.Equal(410, Warehouse.GetCargoAmount(CargoType.Gem));
            Assert.InRange(Warehouse.WarehouseData.NextVideoRewardTime - DateTime.UtcNow, TimeSpan.FromMinutes(89), TimeSpan.FromMinutes(90));
        }

        [Fact]
        public void ABoostRunsHalfAnHourAndTheNextOneComesAnHourAndAHalfLater()
        {
            // Durability is set near empty so that the repair boost's refill shows.
            Warehouse.WarehouseData.CurrentDurability = 1;

            // Activating RepairCrew refills durability to the train's maximum and stamps the
            // activation time.
            Warehouse.ActivateBoost(BoostType.RepairCrew);
            var boost = Warehouse.GetBoostData(BoostType.RepairCrew);
            var activation = boost.ActivationTime;

            Assert.Equal(Train.Durability, Warehouse.CurrentDurability);
            // The boost is active through minute 30 and has ended by minute 31. The next
            // activation opens 90 minutes after the start, an hour after the boost ends.
            Assert.True(boost.IsActive(activation.AddMinutes(30)));
            Assert.False(boost.IsActive(activation.AddMinutes(31)));
            Assert.Equal(activation.AddHours(1.5), boost.NextActivationTime);

            // Moved one hour back, the boost is still inside its 90-minute wait, so activating
            // again leaves it unchanged.
            boost.ActivationTime = activation.AddHours(-1);
            Warehouse.ActivateBoost(BoostType.RepairCrew);
            Assert.Equal(activation.AddHours(-1), boost.ActivationTime);
        }

        [Theory]
        [InlineData(14, SpecialOfferDefinition.SpecialOfferType.Gems)]
        [InlineData(15, SpecialOfferDefinition.SpecialOfferType.Locomotive)]
        [InlineData(16, SpecialOfferDefinition.SpecialOfferType.Wagons)]
        [InlineData(17, SpecialOfferDefinition.SpecialOfferType.Boosts)]
        public void TheDaysOfferIsMadeWithItsItems(int day, SpecialOfferDefinition.SpecialOfferType type)
        {
            // Days 14 to 17 of the month in the year used fall on Monday to Thursday. Each day's
            // definition decides the offer type, and 9:00 is late enough for each offer to be
            // available.
            var now = new DateTime(2026, 12, day, 9, 0, 0);

            Model.ShopModel.UpdateSpecialOffer(now);

            var offer = Model.ShopModel.ShopData.SpecialOffer;
            Assert.Equal(type, offer.Type);
            Assert.True(Model.ShopModel.IsSpecialOfferAvailable(now));
            // Only a locomotive offer carries a locomotive with a resolved definition.
            Assert.Equal(type == SpecialOfferDefinition.SpecialOfferType.Locomotive, offer.Locomotive?.LocoDef != null);
            // A wagons offer holds three wagons, each with a definition and three stats; other
            // offer types hold none of these.
            Assert.Equal(type == SpecialOfferDefinition.SpecialOfferType.Wagons ? 3 : 0, offer.Wagons.Count(x => x.WagonDef != null && x.Stats.Count == 3));
        }

        [Fact]
        public void TheOfferWaitsForItsHourLastsTheDayAndIsReplacedTheNextDay()
        {
            var shop = Model.ShopModel;
            // Friday's locomotive comes at 6 and lasts 18 hours.
            shop.UpdateSpecialOffer(new DateTime(2026, 12, 18, 5, 0, 0));
            // Before the generation hour, no offer is created.
            Assert.Null(shop.ShopData.SpecialOffer);

            shop.UpdateSpecialOffer(new DateTime(2026, 12, 18, 7, 0, 0));
            var offer = shop.ShopData.SpecialOffer;
            // Generated at 6 and lasting 18 hours, the offer ends at the following midnight.
            Assert.Equal(new DateTime(2026, 12, 19, 0, 0, 0), shop.GetSpecialOfferExpirationTime());

            shop.UpdateSpecialOffer(new DateTime(2026, 12, 18, 23, 0, 0));
            // Within its lifetime, an update keeps the same offer object instead of making a new
            // one.
            Assert.Same(offer, shop.ShopData.SpecialOffer);

            // Expiring the offer ends its availability at once, before its natural end.
            shop.ExpireSpecialOffer();
            Assert.False(shop.IsSpecialOfferAvailable(new DateTime(2026, 12, 18, 23, 0, 0)));

            shop.UpdateSpecialOffer(new DateTime(2026, 12, 19, 8, 0, 0));
            // The next day is a Saturday and brings a wagons offer in place of the expired one.
            Assert.Equal(SpecialOfferDefinition.SpecialOfferType.Wagons, shop.ShopData.SpecialOffer.Type);
        }

        [Fact]
        public void ASavedLocomotiveOfferKeepsItsDefinition()
        {
            // Day 15 is a Tuesday, whose offer is a locomotive.
            Model.ShopModel.UpdateSpecialOffer(new DateTime(2026, 12, 15, 9, 0, 0));
            var locomotive = Model.ShopModel.ShopData.SpecialOffer.Locomotive;
            // Saving writes what a fresh context then loads; the loaded locomotive must look its
            // definition up again from its asset id.
            Model.SaveModel();

            var loaded = new GameModelContext().ShopModel.ShopData.SpecialOffer.Locomotive;

            Assert.Equal(locomotive.AssetId, loaded.LocoDef.Id);
            Assert.Equal(locomotive.GetStatValue(StatType.Power), loaded.GetStatValue(StatType.Power));
        }
    }
}
