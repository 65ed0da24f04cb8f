/*
 * Opens the day's special offer from the HUD and checks each popup's rows against the offer data,
 * then buys. An unpaid purchase fails and grants nothing; a paid one grants the items, shows the
 * reward and ends the offer by setting its end time to its start time. SetOffer puts an offer of
 * the wanted type in place before the button is clicked. A last case adds HelloWorld to the scene
 * and checks that it opens the empty popup.
 */
using System.Collections.Generic;
using System.Linq;
using DalleMex.SimplePayments;
using Game.Behaviour.UI.Popups.MultipleItemsRewardReceivedPopup;
using Game.Behaviour.UI.Popups.RewardReceivedPopup;
using Game.Behaviour.UI.Popups.SpecialOfferBase;
using Game.Behaviour.UI.Popups.SpecialOfferGemPopup;
using Game.Model;
using Game.Presentation.UI.Popups.EmptyPopup;
using Tests.Support;
using UnityEngine;
using Xunit;
using HelloWorld = Game.Presentation.HelloWorld.HelloWorld;
using OfferType = Game.Model.SpecialOfferDefinition.SpecialOfferType;

namespace Tests
{
    /// <summary>
    /// The day's special offer from the HUD, unpaid and paid; and HelloWorld's popup.
    /// </summary>
    public class SpecialOfferTests : UiTest
    {
        [Fact]
        public void TheGemOfferListsItsPacksAndAPaidOneGivesGemsAndEndsTheOffer()
        {
            StartAtTheHud();
            SetOffer(OfferType.Gems);
            var offer = Model.ShopModel.ShopData.SpecialOffer;

            Click("SpecialOfferButton");

            var popup = Assert.IsType<SpecialOfferGemPopupBehaviour>(TopPopup);
            // The offer popup hides the world behind it.
            AssertWorldShown(false);
            var rows = popup.OfferItemsRoot.GetComponentsInChildren<SpecialOfferGemItemBehaviour>();
            var shown = rows.Select(x => $"{x.TitleText.text} {x.RewardBaseAmount.text}+{x.RewardExtraAmount.text} {x.PriceText.text}");
            // Each row shows a title, the base + extra amount and a price; the first row's 100 +
            // 20 is the 120 that a paid click gives.
            Assert.Equal(new[] { "Handful of gems 100+20 1.99 EUR", "Bag of gems 250+75 3.99 EUR", "Chest of gems 600+250 7.99 EUR" }, shown);
            // The remaining time is the offer's end time measured against the local clock.
            AssertTimeLeft(offer.ExpireAt - System.DateTime.Now, popup.RemainingTimeText.text);

            SimplePayments.StoreAnswer = _ => true;
            try
            {
                // This clicks the buy button of the first row.
                Click("OfferItemPrefab(Clone)/BuyButton");
            }
            finally
            {
                SimplePayments.StoreAnswer = _ => false;
            }

            // The total is the 150 starting gems plus 100 base and 20 extra.
            Assert.Equal(150 + 120, Warehouse.GetCargoAmount(CargoType.Gem));
            Assert.Equal("120", Assert.IsType<RewardReceivedPopupBehaviour>(TopPopup).Title.text);
            // The reward replaces the offer popup, leaving one visible.
            Assert.Single(Context.PopupManager.GetVisibleInstances());
            // Buying ends the offer by setting its end time to its start time.
            Assert.Equal(offer.CreatedAt, offer.ExpireAt);
        }

        [Theory]
        [InlineData(OfferType.Locomotive, "7.99 EUR")]
        [InlineData(OfferType.Wagons, "3.99 EUR")]
        public void LocomotiveAndWagonsOffersShowTheirItemsAndOnlyPaidGrantThem(OfferType type, string price)
        {
            StartAtTheHud();
            SetOffer(type);
            var offer = Model.ShopModel.ShopData.SpecialOffer;
            // These are the offer's items and the warehouse list they must join, chosen by the
            // offer type.
            var items = type == OfferType.Locomotive ? new List<Item> { offer.Locomotive } : offer.Wagons.ToList();
            var owned = type == OfferType.Locomotive ? (IReadOnlyList<Item>)Warehouse.Locomotives : Warehouse.Wagons;

            Click("SpecialOfferButton");

            var popup = Assert.IsAssignableFrom<SpecialOfferBaseBehaviour>(TopPopup);
            Assert.Equal(price, popup.PriceText.text);
            // Only the first cards are compared, one per offered item.
            var cards = popup.GetComponentsInChildren<WagonOrLocomotiveSpecialOfferItemBehaviour>().Take(items.Count).ToList();
            for (var i = 0; i < items.Count; i++)
            {
                Assert.Equal(items[i].IsLoco ? items[i].LocoDef.Name : items[i].WagonDef.Name, cards[i].Title.text);
                // Only the last of the five rarity markers is lit.
                Assert.Equal(new[] { false, false, false, false, true }, cards[i].Rarity.Rarity.Select(x => x.activeSelf));
                var stats = cards[i].Stats;
                // Each stat appears once, either as a regular row or as a bonus row.
                Assert.Equal(items[i].Stats.Count, stats.Stats.Count(x => x.gameObject.activeSelf) + stats.Bonus.Count(x => x.gameObject.activeSelf));
                // Locomotive bonuses read as percentages, and wagon bonuses as cargo per minute.
                Assert.EndsWith(type == OfferType.Locomotive ? "%" : "/min", stats.Bonus[0].ValueText.text);
            }

            Click("BuyButton");
            Assert.Equal("Purchase failed.", Notification);
            // An unpaid click grants nothing.
            Assert.DoesNotContain(items[0], owned);

            SimplePayments.StoreAnswer = _ => true;
            try
            {
                Click("BuyButton");
            }
            finally
            {
                SimplePayments.StoreAnswer = _ => false;
            }

            Assert.All(items, x => Assert.Contains(x, owned));
            var reward = Assert.IsType<MultipleItemsRewardReceivedPopupBehaviour>(TopPopup);
            // The reward lists the same items in the same order as the cards.
            Assert.Equal(cards.Select(x => x.Title.text), reward.ItemsRoot.GetComponentsInChildren<UISimpleItemElementBehaviour>().Select(x => x.Title.text));
            Assert.Single(Context.PopupManager.GetVisibleInstances());
            Assert.Equal(offer.CreatedAt, offer.ExpireAt);
        }

        [Fact]
        public void HelloWorldOpensTheEmptyPopup()
        {
            StartAtTheHud();

            // One frame lets the new component run and open its popup.
            new GameObject("HelloWorld").AddComponent<HelloWorld>();
            Frames(1);

            Assert.IsType<EmptyPopupBehaviour>(TopPopup);
            // The empty popup holds only a close button.
            Assert.StartsWith("== EmptyPopupBehaviour(Clone)\n  CloseButton: [button]\n==", Screen);
            Click("CloseButton");
            Assert.Null(TopPopup);
        }
    }
}
