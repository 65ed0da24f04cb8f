/*
 * Starts the game in the test host and checks its start sequence, the per-player preferences, the
 * debug tool and the locomotive looper. Every test first runs StartGame, directly or wrapped in
 * Logged. It then drives the game with Frames, Engine.Run or Click and asserts on the model, the
 * active scene or the objects found.
 */
using System;
using System.IO;
using System.Linq;
using AI.Trains;
using DalleMex.Common;
using Game.Model;
using Game.Model.Player;
using TS2Application.Presentation;
using Tests.Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The application start and the per-player and debug tools on the running game.
    /// </summary>
    public class AppTests : GameTest
    {
        [Fact]
        public void TheApplicationBuildsItsContextsAndLoadsTheScenesInOrder()
        {
            var log = Logged(StartGame);

            // The current application context must be an AFKTrain, or this cast throws and the
            // test fails before any assertion.
            var application = (AFKTrain)ApplicationContextComponent.Current;
            Assert.Equal("1.3", application.AppConfig.GetClientVersion());
            Assert.True(application.AppConfig.CompareCurrentEnvName("Production"));
            Assert.Same(application.GetContext<GameModelContext>(), Context.GameModel);
            // Trimming drops stray spaces and carriage returns so that only lines starting with
            // "State" remain. The states must then appear in exactly this order, with nothing else
            // in between.
            var states = log.Split('\n').Select(x => x.Trim()).Where(x => x.StartsWith("State")).ToArray();
            Assert.Equal(new[] { "StateWaitingForInit", "StateLoadScenes", "StateStartSceneLoaded", "StateLoadInGame", "StateGameSceneLoaded" }, states);
            // GameScene is expected to be the active scene, with a Managers object, only after one
            // more frame.
            Frames(1);
            Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
            Assert.NotNull(GameObject.Find("Managers"));
        }

        [Fact]
        public void PlayerPreferencesAreKeptPerPlayerAndAnnounceTheirChanges()
        {
            StartGame();
            var preferences = new PlayerPrefsManager(Context);
            string changed = null;
            // The handler keeps only the last key announced, so each Set call below must raise its
            // own event for the key check after it to pass.
            Model.EventAggregator.Register<PlayerPrefsManager.OnPlayerPrefsChangedEvent>(x => changed = x.Key);

            preferences.SetBool(PlayerPrefsManager.DisclaimerKey, true);

            Assert.Equal(PlayerPrefsManager.DisclaimerKey, changed);
            Assert.True(preferences.GetBool(PlayerPrefsManager.DisclaimerKey));
            // The value is stored in PlayerPrefs under the preference name with ", Pid: "
            // appended, not under the bare name.
            Assert.True(PlayerPrefs.HasKey(PlayerPrefsManager.DisclaimerKey + ", Pid: "));

            preferences.SetString(PlayerPrefsManager.SeenDailyOfferExpiredTime, "x");

            Assert.Equal(PlayerPrefsManager.SeenDailyOfferExpiredTime, changed);
            Assert.Equal("x", preferences.GetStringOrDefault(PlayerPrefsManager.SeenDailyOfferExpiredTime, "y"));
            // A key that was never set gives back the supplied default.
            Assert.Equal("y", preferences.GetStringOrDefault(PlayerPrefsManager.TemporaryDispatcherNotificationVisibilityKey, "y"));
            Assert.False(preferences.GetBoolOrDefault(PlayerPrefsManager.SeenSpecialOfferAfterStartup));
        }

        [Fact]
        public void TheDebugToolWorksOnTheRunningModel()
        {
            StartGame();
            var tool = new GameObject("DebugTool").AddComponent<DebugTool>();
            // One frame lets the new component run before its Durability is compared with the
            // warehouse's.
            Frames(1);
            Assert.Equal(Model.WarehouseModel.CurrentDurability, tool.Durability);

            tool.AddMaterials();
            // Exact totals after a single AddMaterials call, so they depend on the amounts held
            // when the game starts.
            Assert.Equal(1000500, Model.WarehouseModel.GetCargoAmount(CargoType.Wood));
            Assert.Equal(5150, Model.WarehouseModel.GetCargoAmount(CargoType.Gem));

            tool.UpgradeSpeed();
            tool.AddRandomWagon();
            tool.GenerateRandomLocomotive();
            Assert.Equal(1, Model.TrainModel.TrainData.GetUpgradeData(StatType.Speed).UpgradeLevel);
            Assert.Equal(6, Model.TrainModel.Wagons.Count);
            Assert.Equal(3, Model.WarehouseModel.Locomotives.Count);

            tool.GenerateAll();
            Assert.Equal(124, Model.WarehouseModel.Locomotives.Count);
            Assert.Equal(63, Model.WarehouseModel.Wagons.Count);
            // Each generated locomotive's AssetId must equal the Id of its definition.
            Assert.All(Model.WarehouseModel.Locomotives, x => Assert.Equal(x.AssetId, x.LocoDef.Id));

            tool.LevelUp();
            Assert.Equal(2, Model.TrainModel.Level);
        }

        [Fact]
        public void TheLocoLooperPutsANewLocomotiveOnTheTrainEveryWaitTime()
        {
            StartGame();
            // The world shows once the tutorial closes.
            Click("CloseButton");
            var train = UnityEngine.Object.FindObjectOfType<AITrainBehaviour>();
            var looper = train.gameObject.AddComponent<RandomLocoLooper>();
            looper.LocoIds.AddRange(new[] { 3, 7 });
            looper.WaitTime = 1;

            // With WaitTime 1 and ids 3 then 7, running 1.1 s passes one wait, so the first id in
            // the list, 3, is put on the train.
            Engine.Run(1.1f);
            Assert.Equal(3, Model.TrainModel.Locomotive.AssetId);
            // The model holds id 3 at once, but the train's child objects are checked for loco_3
            // only after a further frame.
            Frames(1);
            Assert.Contains(train.GetComponentsInChildren<Transform>(), x => x.name.StartsWith("loco_3"));

            // The total is now 2.1 s, past a second wait, so the next id in the list, 7, takes
            // over.
            Engine.Run(1f);
            Assert.Equal(7, Model.TrainModel.Locomotive.AssetId);
        }
    }
}
