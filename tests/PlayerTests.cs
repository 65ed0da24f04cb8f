/*
 * Drives the game through StandInPlayer: StartGame boots it, the screen dump is read as text, and
 * clicks find elements by name. One case checks that a new game opens the tutorial above the HUD;
 * the other quits, expects a save file, and restarts to see the closed time turned into
 * production.
 */
using System;
using System.IO;
using Game.Model;
using Tests.Support;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The start as a user runs it: the Player's boot scene, a new game, quitting and coming back.
    /// </summary>
    public class PlayerTests : GameTest
    {
        [Fact]
        public void NewGameOpensTheTutorialOverTheHud()
        {
            StartGame();

            Assert.True(Model.WarehouseModel.IsNewGame);
            var screen = StandInPlayer.Screen.Show();
            Assert.StartsWith("== TutorialPopupBehaviour", screen);
            Assert.Contains("MaterialsPanel/MaterialWood/ValueText: \"500\"", screen);

            Click("CloseButton");
            Assert.DoesNotContain("TutorialPopupBehaviour", StandInPlayer.Screen.Show());
        }

        [Fact]
        public void QuitSavesTheGameAndTheNextStartSimulatesTheTimeItWasClosed()
        {
            StartGame();
            // The last simulation is backdated by one minute so the next start has exactly one
            // minute to catch up; the restart must then add one minute of the train's wood output.
            Model.WarehouseModel.WarehouseData.LastSimulatedSecond = DateTime.UtcNow.AddMinutes(-1);
            var wood = Model.WarehouseModel.GetCargoAmount(CargoType.Wood);
            var woodPerMinute = Model.TrainModel.GetCargo(CargoType.Wood);
            Engine.Quit();
            Assert.True(File.Exists(Directory.GetFiles(SaveFolder)[0]));

            StartGame();

            Assert.False(Model.WarehouseModel.IsNewGame);
            Assert.Equal(wood + woodPerMinute, Model.WarehouseModel.GetCargoAmount(CargoType.Wood), 0);
        }
    }
}
