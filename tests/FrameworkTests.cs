/*
 * Exercises the framework the game runs on, partly through whole-game scenarios and partly through
 * bare model contexts. In the scenarios, StartGame brings up the application and the tests read
 * its contexts, popup manager and input manager. Clicks and gestures go through StandInPlayer,
 * with Frames letting the engine run between steps. The command tests instead build a
 * GameModelContext directly, register handlers on its EventAggregator and CommandProcessor, and
 * record each call in a list to check order and lifetime. RotationDelta reads two private fields
 * by reflection, because a twist's effect is checked before the camera applies it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DalleMex.Common;
using Game.Behaviour.UI;
using Game.Behaviour.UI.Popups.OptionsPopup;
using Game.Behaviour.UI.Popups.TutorialPopup;
using Game.Model;
using Game.Model.Shop;
using Game.Presentation.UI.Popups.ShopPopup;
using TS2Application.Networking;
using TS2Application.Presentation;
using Tests.Support;
using UnityEngine;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>
    /// The maker's framework as the game runs on it: the application and its contexts, commands and
    /// events, popups and the camera's gestures.
    /// </summary>
    public class FrameworkTests : GameTest
    {
        /// <summary>
        /// Command input whose handler, registered inside each test, passes Time to
        /// UpdateSpecialOffer so the result does not depend on the clock.
        /// </summary>
        private class CheckOffer : ICommandInputData
        {
            public DateTime Time;
        }

        /// <summary>
        /// No handler is ever registered for this input type, so processing it shows what happens
        /// to the confirm handler when a command goes unhandled.
        /// </summary>
        private class UnhandledInput : ICommandInputData
        {
        }

        /// <summary>
        /// Fixed moment given to UpdateSpecialOffer; the first command test shows it yields a Gems
        /// offer.
        /// </summary>
        private static readonly DateTime Monday = new DateTime(2026, 12, 14, 9, 0, 0);

        [Fact]
        public void TheApplicationBuildsInitsAndDisposesItsContexts()
        {
            StartGame();

            // The cast to AFKTrain throws if some other application component is current.
            var app = (AFKTrain)ApplicationContextComponent.Current;
            var model = app.GetContext<GameModelContext>();
            Assert.Same(model, Context.GameModel);
            Assert.Same(app, model.CommonApplication);
            Assert.NotNull(app.GetContext<MainContext>());
            Assert.Equal(SleepTimeout.NeverSleep, UnityEngine.Screen.sleepTimeout);
            Assert.Same(Context, Object.FindObjectOfType<UIGameCanvasBehaviour>().Context);
            var tutorial = Context.PopupManager.Get<TutorialPopupBehaviour>();
            Assert.NotNull(tutorial);

            // Destroy only takes effect at the end of a frame, so two frames pass before the
            // teardown is checked.
            Object.Destroy(app.gameObject);
            Frames(2);

            Assert.Null(ApplicationContextComponent.Current);
            // Assert.False relies on the Unity object's bool conversion, which is false once the
            // object is destroyed while the C# reference still exists.
            Assert.False(tutorial);
            // The canvas outlives the application, but its Context has been cleared.
            Assert.Null(Object.FindObjectOfType<UIGameCanvasBehaviour>().Context);
        }

        [Fact]
        public void ACommandsConfirmHandlerRunsFirstAndOnlyDuringTheCall()
        {
            var model = new GameModelContext();
            var calls = new List<string>();
            // Handlers are registered out of the expected order, and a HIGH handler sits on an
            // unrelated event, so the expected list proves both priority order and that other
            // event types are not called.
            model.EventAggregator.Register<ShopSpecialOfferChangedEvent>(_ => calls.Add("low"), HandlerPriority.LOW);
            model.EventAggregator.Register<ShopSpecialOfferChangedEvent>(_ => calls.Add("normal"));
            model.EventAggregator.Register<PlayerPrefsManager.OnPlayerPrefsChangedEvent>(_ => calls.Add("other"), HandlerPriority.HIGH);
            model.CommandProcessor.Register<CheckOffer>((context, input) => context.ShopModel.UpdateSpecialOffer(input.Time));

            // The confirm handler given here must run before every handler registered on the event
            // the command raises.
            model.ProcessCommand<ShopSpecialOfferChangedEvent>(new CheckOffer { Time = Monday }, _ => calls.Add("confirm"));

            Assert.Equal(new[] { "confirm", "normal", "low" }, calls);
            Assert.Equal(SpecialOfferDefinition.SpecialOfferType.Gems, model.ShopModel.ShopData.SpecialOffer.Type);

            // After the offer is cleared, the same update raises the event again, but only the
            // registered handlers run: the confirm handler lasted only for the ProcessCommand
            // call.
            calls.Clear();
            model.ShopModel.ShopData.SpecialOffer = null;
            model.ShopModel.UpdateSpecialOffer(Monday);
            Assert.Equal(new[] { "normal", "low" }, calls);
        }

        [Fact]
        public void TheConfirmHandlerIsRemovedWhenTheCommandThrowsOrIsMissing()
        {
            var model = new GameModelContext();
            var confirmed = 0;
            DalleMex.Common.EventHandler<ShopSpecialOfferChangedEvent> confirm = _ => confirmed++;
            model.CommandProcessor.Register<CheckOffer>((context, input) => throw new InvalidOperationException("broken"));

            // A throwing handler propagates its exception, while an unhandled input returns
            // quietly; in both cases the later offer change leaves confirmed at 0.
            Assert.Throws<InvalidOperationException>(() => model.ProcessCommand(new CheckOffer(), confirm));
            model.ProcessCommand(new UnhandledInput(), confirm);
            model.ShopModel.UpdateSpecialOffer(Monday);

            Assert.Equal(0, confirmed);
        }

        [Fact]
        public void PopupsOpenOnTopCloseAndBlockTheCamera()
        {
            StartGame();
            var popups = Context.PopupManager;
            // At start the tutorial is the only visible popup, and while it is open the camera
            // cannot move.
            Assert.Single(popups.GetVisibleInstances());
            Assert.False(Context.InputManager.IsCameraMovable());
            Click("CloseButton");
            Assert.Empty(popups.GetVisibleInstances());
            Assert.True(Context.InputManager.IsCameraMovable());

            Click("OptionsButton");
            Click("GemShopButton");

            var options = popups.Get<OptionsPopupBehaviour>();
            var shop = popups.Get<ShopPopupBehaviour>();
            // Visible instances are listed oldest first, so the shop opened over the options comes
            // last.
            Assert.Equal(new Component[] { options, shop }, popups.GetVisibleInstances());
            Assert.Equal("Popups", shop.transform.parent.name);
            // The gem panel's elements carry offer ids 0 to 3, in that order.
            Assert.Equal(new[] { 0, 1, 2, 3 }, shop.GemsPanel.OfferElements.Select(x => x.GemOfferId));
            Assert.False(Context.InputManager.IsCameraMovable());

            // The close button acts only on the topmost popup: the shop is gone, and the options
            // are the same instance as before.
            Click("CloseButton");
            Assert.Null(popups.Get<ShopPopupBehaviour>());
            Assert.Same(options, popups.Get<OptionsPopupBehaviour>());

            // CloseAll destroys the popups, and one frame lets the destruction happen before the
            // options' bool check.
            popups.CloseAll();
            Frames(1);
            Assert.Empty(popups.GetVisibleInstances());
            Assert.False(options);
            Assert.True(Context.InputManager.IsCameraMovable());
        }

        [Fact]
        public void CameraGesturesMoveItOnlyWhileNoPopupIsOpen()
        {
            StartGame();
            var camera = Object.FindObjectOfType<CameraBehaviour>();
            var world = GameObject.Find("World").transform;
            var start = camera.transform.position;

            // The tutorial is open.
            Drag();
            StandInPlayer.Gestures.Pinch(2f, () => Frames(1));
            StandInPlayer.Gestures.Twist(30f, () => Frames(1));
            // With the tutorial open, the drag, pinch and twist together may move the camera at
            // most half a unit, and they leave no pending rotation.
            Assert.InRange(Vector3.Distance(start, camera.transform.position), 0f, 0.5f);
            Assert.Equal(0f, RotationDelta(camera));

            Click("CloseButton");
            Drag();
            // Once the tutorial is closed, the same drag moves the camera by more than 10 units.
            Assert.True(Vector3.Distance(start, camera.transform.position) > 10f);
            // Following the world's transform stops as soon as the player drags.
            camera.StartFollowing(world, false, false, false);
            Drag();
            Assert.False(camera.IsFollowing);
            StandInPlayer.Gestures.Pinch(2f, () => Frames(1));
            // A pinch factor of 2 must bring the camera down to at most 0.6 of its starting
            // height.
            Assert.InRange(camera.transform.position.y, 0f, start.y * 0.6f);
            // Logged captures what the twist writes to the log; the twist must leave a pending
            // turn of -5 to three decimals, and the log must not contain the intersection failure.
            var log = Logged(() => StandInPlayer.Gestures.Twist(30f, () => Frames(1)));
            Assert.Equal(-5f, RotationDelta(camera), 3);
            Assert.DoesNotContain("Failed to compute intersection", log);
        }

        /// <summary>
        /// Drags from the screen centre 200 pixels along screen y, one frame per step.
        /// </summary>
        private static void Drag()
        {
            var center = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            StandInPlayer.Gestures.Drag(center, center + new Vector2(0f, 200f), () => Frames(1));
        }

        /// <summary>
        /// The turn the rotation controller took from the last twist step (it does not apply it yet).
        /// </summary>
        private static float RotationDelta(CameraBehaviour camera)
        {
            // Both fields are private instance fields; Single throws unless exactly one rotation
            // controller is among the camera's controllers.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var controllers = (IEnumerable<CameraController>)typeof(CameraBehaviour).GetField("_controllers", flags).GetValue(camera);
            var rotation = controllers.OfType<CameraControllerRotation>().Single();
            // The unboxing cast requires the field to hold a float.
            return (float)typeof(CameraControllerRotation).GetField("_rotationDeltaAngle", flags).GetValue(rotation);
        }
    }
}
