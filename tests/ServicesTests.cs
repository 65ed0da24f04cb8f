/*
 * Checks the game against its outside services. The payment store answers no unless a case sets
 * StoreAnswer to true and puts it back. The ad adapter is fed by raising its static events by
 * hand. Analytics and definition loading are judged from what they write to the console. Captured
 * swaps the console writer and the current culture for the length of an action, and SentJson picks
 * out the one analytics line for an event and parses its JSON. Cases that change process-wide
 * state, such as the time zone or the resources path, restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Analytics;
using DalleMex.SimplePayments;
using Game.Behaviour.UI.Popups.RewardReceivedPopup;
using Game.Model;
using Game.Presentation.Managers;
using Game.Presentation.UI.Popups.ShopPopup;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tests.Support;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using GameDefinitions = Game.Model.Definitions;

namespace Tests
{
    /// <summary>
    /// The outside services under the game: payments, rewarded ads, analytics and the definition tables.
    /// </summary>
    public class ServicesTests : GameTest
    {
        /// <summary>
        /// This culture uses a decimal comma, so any number written with the current culture shows
        /// as 3,99 and fails the checks that expect 3.99.
        /// </summary>
        private static readonly CultureInfo German = CultureInfo.GetCultureInfo("de-DE");

        [Fact]
        public void TheGemShopShowsTheStorePricesAndAnUnpaidPurchaseFails()
        {
            StartGame();
            Click("CloseButton");
            var gems = Model.WarehouseModel.GetCargoAmount(CargoType.Gem);
            Click("GemShopButton");

            var offers = Context.PopupManager.Get<ShopPopupBehaviour>().GemsPanel.OfferElements;
            // Element 0 is the video offer, which has no store price; the three money packs follow
            // it.
            Assert.Equal(new[] { "1.99 EUR", "3.99 EUR", "7.99 EUR" }, offers.Skip(1).Select(x => x.PriceText.text));

            // With the store answering no, the purchase reports failure, adds no gems and opens no
            // reward popup.
            Click("OfferElements[2]/BuyButton");

            Assert.Equal("Purchase failed.", Notification);
            Assert.Equal(gems, Model.WarehouseModel.GetCargoAmount(CargoType.Gem));
            Assert.Null(Context.PopupManager.Get<RewardReceivedPopupBehaviour>());
        }

        [Theory]
        [InlineData(DayOfWeek.Monday, "SpecialOfferGemPopupBehaviour")]
        [InlineData(DayOfWeek.Tuesday, "SpecialOfferLocomotivePopupBehaviour")]
        public void AnUnpaidSpecialOfferFails(DayOfWeek day, string popup)
        {
            StartGame();
            Click("CloseButton");
            var today = DateTime.Now.Date;
            Model.ShopModel.ShopData.SpecialOffer = null;
            // This picks the given weekday one to two weeks ahead, at 9:00. For a Wednesday today
            // and a Monday wanted, (1 - 3 + 7) % 7 = 5, plus 7 gives 12 days. Clearing the offer
            // first lets the update create a fresh one.
            Model.ShopModel.UpdateSpecialOffer(today.AddDays(7 + ((int)day - (int)today.DayOfWeek + 7) % 7).AddHours(9));
            // Frames run so that the HUD picks up the new offer before the button is clicked.
            Frames(13);

            Click("SpecialOfferButton");
            Assert.Equal(popup, Context.PopupManager.GetVisibleInstances().Single().GetType().Name);
            Click("BuyButton");

            Assert.Equal("Purchase failed.", Notification);
            // A failed purchase leaves the offer popup open, with nothing opened on top of it.
            Assert.Single(Context.PopupManager.GetVisibleInstances());
        }

        [Fact]
        public void APaidGemPackAddsItsGemsAndShowsTheReward()
        {
            // The store answers yes for this case only; the finally block puts back the failing
            // answer the other cases expect.
            SimplePayments.StoreAnswer = _ => true;
            try
            {
                StartGame();
                Click("CloseButton");
                var gems = Model.WarehouseModel.GetCargoAmount(CargoType.Gem);
                Click("GemShopButton");

                Click("OfferElements[2]/BuyButton");

                // The second money pack gives 250 gems, and the reward popup shows that amount as
                // its title.
                Assert.Equal(gems + 250, Model.WarehouseModel.GetCargoAmount(CargoType.Gem));
                Assert.Equal("250", Context.PopupManager.Get<RewardReceivedPopupBehaviour>().Title.text);
            }
            finally
            {
                SimplePayments.StoreAnswer = _ => false;
            }
        }

        [Fact]
        public void TheAdAdapterReportsARewardAndThenStopsListening()
        {
            var events = new List<string>();
            var rewarded = 0;
            // The constructor takes a logger for event names, a reward callback and a failure
            // callback, and it logs Requested at once.
            new IronSourceEventAdapter(events.Add, () => rewarded++, _ => events.Add("onFailed"));
            Assert.Equal(new[] { "Requested" }, events);

            // The static events are raised by hand, as the ad network would raise them.
            IronSourceEvents.onRewardedVideoAdOpenedEvent();
            IronSourceEvents.onRewardedVideoAdRewardedEvent(new IronSourcePlacement("DefaultRewardedVideo"));

            Assert.Equal(new[] { "Requested", "Opened", "Rewarded" }, events);
            Assert.Equal(1, rewarded);
            // Once the reward arrives, the adapter unhooks itself, leaving these events null.
            Assert.Null(IronSourceEvents.onRewardedVideoAdClosedEvent);
            Assert.Null(IronSourceEvents.onRewardedVideoAdRewardedEvent);
        }

        [Fact]
        public void TheAdAdapterReportsAFailureWithItsDescriptionAndThenStopsListening()
        {
            var events = new List<string>();
            var failures = new List<string>();
            new IronSourceEventAdapter(events.Add, () => events.Add("onRewarded"), failures.Add);

            IronSourceEvents.onRewardedVideoAdOpenedEvent();
            IronSourceEvents.onRewardedVideoAdClosedEvent();
            // The failure callback receives the error's description, not its code.
            IronSourceEvents.onRewardedVideoAdShowFailedEvent(new IronSourceError(509, "No ads to show"));

            Assert.Equal(new[] { "Requested", "Opened", "Closed", "Failed" }, events);
            Assert.Equal(new[] { "No ads to show" }, failures);
            Assert.Null(IronSourceEvents.onRewardedVideoAdShowFailedEvent);
            Assert.Null(IronSourceEvents.onRewardedVideoAdOpenedEvent);
        }

        [Theory]
        [InlineData("registration", "user_type", "user")]
        [InlineData("login", "platform", "google_play")]
        [InlineData("capabilities", "dpi", "160")]
        public void EachAnalyticsEventSendsItsJson(string name, string field, string value)
        {
            Action send = name switch
            {
                "registration" => AnalyticsManager.Log_Registration,
                "login" => AnalyticsManager.Log_Login,
                _ => AnalyticsManager.Log_Capabilities
            };

            // A device nine hours ahead of UTC.
            var zone = Environment.GetEnvironmentVariable("TZ");
            // The time zone is set through TZ, and TimeZoneInfo's cache is cleared so that local
            // time is read again; both are restored afterwards, even on failure.
            Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
            TimeZoneInfo.ClearCachedData();
            JObject json;
            try
            {
                json = SentJson(Captured(send), name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }

            Assert.Equal(SystemInfo.deviceUniqueIdentifier, (string)json["game_session"]["player_id"]);
            // The timestamp must have whole seconds and an explicit offset. Parsed back, it must
            // land within a minute of now, so the offset has to match the local clock; for
            // example, 18:00+09:00 is 09:00 UTC.
            Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\d[+-]\d\d:\d\d$", (string)json["event_timestamp"]);
            var sentAt = DateTimeOffset.Parse((string)json["event_timestamp"], CultureInfo.InvariantCulture);
            Assert.InRange((DateTimeOffset.UtcNow - sentAt).TotalMinutes, 0, 1);
            Assert.Equal(value, json["event_data"][field].ToString());
        }

        [Theory]
        [InlineData("pack_2", "3.99")]
        [InlineData("pack_9", "0")]
        public void APaymentIsSentWithItsEuroPriceAndToAppsFlyer(string item, string euro)
        {
            // pack_2 is a store id in the gem shop table priced at 3.99, while pack_9 is not in
            // it, and its euro values come out as 0.
            var output = Captured(() => AnalyticsManager.Log_Payment(item, 3.99m, "USD"));

            var data = SentJson(output, "payment")["event_data"];
            Assert.Equal(float.Parse(euro, CultureInfo.InvariantCulture), (float)data["eur_brutto"]);
            Assert.Equal(float.Parse(euro, CultureInfo.InvariantCulture), (float)data["eur_netto"]);
            Assert.Equal(3.99f, (float)data["price"]);
            Assert.Equal("USD", (string)data["currency"]);
            Assert.Equal(item, (string)data["order_item_id"]);
            // The revenue is written with a dot even under the comma culture, and the currency
            // passed on is EUR.
            Assert.Contains($"[AppsFlyer] af_purchase {{af_currency=EUR, af_revenue={euro}, af_quantity=1, af_content_type={item}}}", output);
        }

        [Fact]
        public void TheRequestsFailureIsLoggedWhenItCompletes()
        {
            // This waits for two lines: the send line, written at once, then the failure, logged
            // when the request completes over later frames.
            var lines = Captured(AnalyticsManager.Log_Login, 2).Split('\n', StringSplitOptions.RemoveEmptyEntries);

            Assert.Equal(2, lines.Length);
            Assert.StartsWith("DEBUG - Analytics Send Data - login", lines[0]);
        }

        [Fact]
        public void ANewPlayerSignsUpAndEveryStartLogsIn()
        {
            // A fresh context with no save signs up, registers and logs in; saving it means the
            // next context finds a save and only logs in.
            var output = Captured(() => new GameModelContext().SaveModel());
            Assert.Contains("[FirebaseAnalytics] sign_up method=google_play", output);
            Assert.Contains("Analytics Send Data - registration", output);
            Assert.Contains("[FirebaseAnalytics] login method=google_play", output);

            output = Captured(() => new GameModelContext());
            Assert.DoesNotContain("sign_up", output);
            Assert.DoesNotContain("registration", output);
            Assert.Contains("[FirebaseAnalytics] login method=google_play", output);
        }

        [Fact]
        public void DefinitionsLoadEveryTableFromItsCsv()
        {
            GameDefinitions definitions = null;
            var output = Captured(() => definitions = new GameDefinitions());

            Assert.DoesNotContain("Can't load", output);
            // Each of the thirteen tables logs one loaded line, and no Can't load line may appear.
            Assert.Equal(13, Regex.Matches(output, @"Definition file \w+ loaded!").Count);
            Assert.Equal(40, definitions.GetMainDefinition(1).DurabilityLoss);
            Assert.Equal(3, definitions.GetLocomotiveDefinition(1).PowerMax);
            Assert.Equal(20, definitions.GetWagonDefinition(1).WagonCargoMax);
            Assert.Equal(-10, definitions.GetLocoStatsCapDefinition().DurabilityLoss);
            Assert.Equal("loco_14", definitions.GetLocomotiveAssetDefinition(14).AssetName);
            Assert.Equal(0, definitions.GetWagonAssetDefinition(44).Material);
            Assert.Equal(300, definitions.GetLocomotivePriceDefinition(1).Price);
            Assert.Equal(150, definitions.GetWagonPriceDefinition(1).Price);
            Assert.Equal(3.99f, definitions.GetGemShopDefinitionByStoreId("pack_2").PriceUSD);
            Assert.Equal(6, definitions.GetSpecialOfferDefinition(DayOfWeek.Saturday).GenerateAtHour);
            Assert.Equal("Best value", definitions.GetSpecialOfferGemDefinitionByStoreId("pack_3").BadgeText);
            Assert.Equal(-3, definitions.GetSpecialOfferLocoDefinition(5).DurabilityLoss);
            Assert.Equal(5, definitions.GetSpecialOfferConfigDefinitionInt(SpecialOfferConfigDefinition.WAGON_BEST_ATTRIBUTE_ADDITION));
        }

        [Fact]
        public void AMissingTableIsLoggedAndLeftNull()
        {
            var folder = Path.Combine(Path.GetTempPath(), "afktrain-tests-resources");
            var source = Path.Combine(Engine.ResourcesPath, "Definitions");
            Directory.CreateDirectory(Path.Combine(folder, "Definitions"));
            // Every definition file except gem_shop.csv is copied into a temporary resources
            // folder.
            foreach (var file in Directory.GetFiles(source).Where(x => Path.GetFileName(x) != "gem_shop.csv"))
            {
                File.Copy(file, Path.Combine(folder, "Definitions", Path.GetFileName(file)), true);
            }

            Engine.ResourcesPath = folder;
            try
            {
                GameDefinitions definitions = null;
                var output = Captured(() => definitions = new GameDefinitions());

                // Only the missing table is reported; the others still load, as the main table's
                // distance shows.
                Assert.Single(Regex.Matches(output, "Can't load definition file gem_shop!"));
                Assert.Single(Regex.Matches(output, "Can't load"));
                Assert.Equal(5, definitions.GetMainDefinition(1).Distance);
                // The gem shop table is left null, and a lookup in it throws
                // ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => { definitions.GetGemShopDefinition(1); });
            }
            finally
            {
                // The path is reset to null and the folder deleted, even if an assertion failed.
                Engine.ResourcesPath = null;
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// What the action writes to the console, run under a culture with a decimal comma; then
        /// frames run (for up to 10 s) until that many lines are written.
        /// </summary>
        private static string Captured(Action action, int lines = 0)
        {
            // The console writer and culture are saved first and put back in finally, so a failing
            // action cannot leave them changed for later cases.
            var console = Console.Out;
            var culture = CultureInfo.CurrentCulture;
            var output = new StringWriter();
            Console.SetOut(output);
            CultureInfo.CurrentCulture = German;
            try
            {
                action();
                var watch = Stopwatch.StartNew();
                // Lines are counted by newline characters. With the default of 0, no frames run;
                // the 10-second stopwatch ends the wait if the expected lines never come.
                while (output.ToString().Count(x => x == '\n') < lines && watch.Elapsed < TimeSpan.FromSeconds(10))
                {
                    Frames(1);
                }
            }
            finally
            {
                Console.SetOut(console);
                CultureInfo.CurrentCulture = culture;
            }

            return output.ToString();
        }

        private static JObject SentJson(string output, string name)
        {
            // Single demands exactly one line for the event; none, or several, throws.
            var line = output.Split('\n').Single(x => x.StartsWith("DEBUG - Analytics Send Data - " + name + " - Data: "));
            var json = line.Substring(line.IndexOf("{", StringComparison.Ordinal));
            // DateParseHandling.None keeps event_timestamp as the raw string, so the regex checks
            // the exact text rather than a reformatted date.
            return JObject.Load(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
        }
    }
}
