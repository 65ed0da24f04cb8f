using System;
using System.Linq;
using Game.Behaviour.UI;
using Game.Model;
using Game.Model.Player;
using Game.Presentation.UI.Popups.WarehousePopup;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests.Support
{
    /// <summary>
    /// The game at its HUD and what the screen shows.
    /// </summary>
    public abstract class UiTest : GameTest
    {
        protected static UIGameCanvasBehaviour Hud => Object.FindObjectOfType<UIGameCanvasBehaviour>();

        protected static WarehouseModel Warehouse => Model.WarehouseModel;

        protected static TrainModel Train => Model.TrainModel;

        protected static string Screen => StandInPlayer.Screen.Show();

        protected static Component TopPopup => Context.PopupManager.GetVisibleInstances().LastOrDefault();

        protected static void StartAtTheHud()
        {
            StartGame();
            Click("CloseButton");
        }

        protected static T Popup<T>() where T : Component => Context.PopupManager.Get<T>();

        /// <summary>
        /// Runs frames up to one whose number divides by `every`, when the refreshes so throttled run.
        /// </summary>
        protected static void Refresh(int every)
        {
            do
            {
                Frames(1);
            }
            while (Time.frameCount % every != 0);
        }

        /// <summary>
        /// Holds the warehouse simulation, so the values a test sets stay.
        /// </summary>
        protected static void StopTheRun()
        {
            Warehouse.WarehouseData.LastSimulatedSecond = DateTime.UtcNow.AddHours(1);
        }

        protected static void AssertWorldShown(bool shown)
        {
            Assert.Equal(shown, Hud.World.activeSelf);
            Assert.Equal(!shown, Hud.DummyCamera.activeSelf);
        }

        /// <summary>
        /// Opens the warehouse from the HUD at the locomotive's tab.
        /// </summary>
        protected static WarehousePopupBehaviour OpenWarehouse()
        {
            Click("WarehouseButton");
            // The popup selects its last tab after 0.3 s; go to the locomotive's.
            Frames(10);
            var popup = Popup<WarehousePopupBehaviour>();
            while (popup.RightButton.gameObject.activeSelf)
            {
                Click("RightButton");
            }

            return popup;
        }

        /// <summary>
        /// An "h:mm:ss" text shows the time left, give or take the test's seconds.
        /// </summary>
        protected static void AssertTimeLeft(TimeSpan expected, string text)
        {
            var parts = text.Split(':').Select(int.Parse).ToArray();
            Assert.InRange(parts[0] * 3600 + parts[1] * 60 + parts[2], expected.TotalSeconds - 3, expected.TotalSeconds + 1);
        }

        /// <summary>
        /// Makes the shop generate the offer of the next day that has this type.
        /// </summary>
        protected static void SetOffer(SpecialOfferDefinition.SpecialOfferType type)
        {
            var day = DateTime.Now.Date.AddDays(1);
            while (Model.Definitions.GetSpecialOfferDefinition(day.DayOfWeek).GetSpecialOfferType() != type)
            {
                day = day.AddDays(1);
            }

            Model.ShopModel.UpdateSpecialOffer(day.AddHours(12));
            Refresh(13);
        }
    }
}
