/*
 * Checks the game scene's world by setting values on the live behaviours and running frames, then
 * comparing angles, speeds and positions with values computed from the model. StartWorld stores
 * the LocalWorldBehaviour, and AngleSpeed maps a model speed to its target turn rate. Some tests
 * overwrite public settings such as MaxModelSpeed, Acceleration or the variation list before
 * frames run. The strip test builds its own segment strip from loaded resources without starting
 * the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AI.Trains;
using Game.Model.Player;
using Game.Presentation.World;
using Game.Presentation.World.Segments;
using Tests.Support;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>The game scene's turning world: its speed, the train on it, the scenery strip and the variations.</summary>
    public class WorldTests : UiTest
    {
        /// <summary>
        /// Set by StartWorld; every test except the strip test uses it.
        /// </summary>
        private LocalWorldBehaviour _world;

        private void StartWorld()
        {
            StartGame();
            // The world shows once the tutorial closes.
            Click("CloseButton");
            _world = Object.FindObjectOfType<LocalWorldBehaviour>();
        }

        /// <summary>The angle speed the world aims at for a model speed: MaxAngleSpeed at MaxModelSpeed.</summary>
        private float AngleSpeed(float modelSpeed) => _world.MaxAngleSpeed * Mathf.Min(modelSpeed, _world.MaxModelSpeed) / _world.MaxModelSpeed;

        [Fact]
        public void TheWorldTurnsAtTheTrainsSpeedAndCarriesTheTrainAndTheScenery()
        {
            StartWorld();
            var angleSpeed = AngleSpeed(Model.TrainModel.Speed);
            // Degrees per second to radians times radius gives the distance a point on the rim
            // covers each second.
            var worldSpeed = angleSpeed * Mathf.Deg2Rad * _world.Radius;
            var train = _world.Train.transform;
            // A child of the first strip lying near z = 0.
            var segment = _world.Segments[0].transform.Cast<Transform>().First(x => Mathf.Abs(x.localPosition.z) < 1f);
            var angle = _world.transform.localEulerAngles.y;
            var trainZ = train.localPosition.z;
            var segmentZ = segment.localPosition.z;

            // 30 frames at 1/30 s make one second, so each expected change is one second's worth.
            Frames(30);

            Assert.True(angleSpeed > 0f);
            // The world must already turn at its target speed, with no acceleration left over
            // these frames.
            Assert.Equal(angleSpeed, _world._currentAngleSpeed, 0.0001);
            Assert.Equal(angle + angleSpeed, _world.transform.localEulerAngles.y, 0.01);
            Assert.Equal(-_world.transform.right * _world.Radius, _world.transform.localPosition);
            // The segment moves back by the world speed times its strip's parallax coefficient.
            Assert.Equal(segmentZ - worldSpeed * _world.Segments[0].ParallaxSpeedCoefficient, segment.localPosition.z, 0.05);
            // The train runs forward, never above the top speed the world gives it.
            Assert.Equal(trainZ + Mathf.Min(worldSpeed, angleSpeed), train.localPosition.z, 0.01);
        }

        /// <summary>
        /// Rows: no navigator keeps factor 1; a cap of 1.25 times the doubled speed allows the full
        /// doubling; a cap of 0.75 gives 1.5, since for speed 10 the cap is 2·10·0.75 = 15.
        /// </summary>
        [Theory]
        [InlineData(false, 1.25f, 1f)]
        [InlineData(true, 1.25f, 2f)]
        [InlineData(true, 0.75f, 1.5f)]
        public void TheNavigatorDoublesTheSpeedUpToTheCap(bool navigator, float capShare, float factor)
        {
            StartWorld();
            var speed = Model.TrainModel.Speed;
            // The cap is capShare times the doubled speed.
            _world.MaxModelSpeed = speed * 2 * capShare;
            // Large enough that a single frame reaches the target speed.
            _world.Acceleration = 1000f;
            if (navigator)
            {
                Model.WarehouseModel.ActivateBoost(BoostType.Navigator);
            }

            Frames(1);

            Assert.Equal(AngleSpeed(speed * factor), _world._currentAngleSpeed, 0.0001);
        }

        [Fact]
        public void BelowOneDurabilityTheWorldEasesToAStopAndTheTrainWithIt()
        {
            StartWorld();
            var start = _world._currentAngleSpeed;
            // Below one, the target becomes zero.
            Model.WarehouseModel.WarehouseData.CurrentDurability = 0.5;

            Frames(1);
            var eased = _world._currentAngleSpeed;
            // With the default acceleration, the first frame takes off more than 0.01% but less
            // than 1%.
            Assert.InRange(eased, start * 0.99f, start * 0.9999f);

            // Raised so the speed reaches zero within a frame; after that, the train's position
            // must hold over five frames.
            _world.Acceleration = 1000f;
            Frames(1);
            var train = _world.Train.transform.localPosition;
            Frames(5);

            Assert.Equal(0f, _world._currentAngleSpeed);
            Assert.Equal(train, _world.Train.transform.localPosition);
        }

        [Fact]
        public void TheTrainShowsItsLocomotiveAndWagonsAndWhatTheWarehouseEquipsOnceTheWorldShowsAgain()
        {
            StartWorld();
            var train = _world.Train;
            var trainModel = Model.TrainModel;
            // Lazy: each enumeration reads the train's children anew, so the last check sees the
            // rebuilt cars.
            var cars = train.transform.Cast<Transform>();
            // Unity names instantiated objects with "(Clone)"; the order is the locomotive, then
            // each wagon.
            IEnumerable<string> Shown() => new[] { trainModel.Locomotive.LocoDef.AssetName }
                .Concat(trainModel.Wagons.Select(x => x.WagonDef.AssetName)).Select(x => x + "(Clone)");
            Assert.Equal(Shown(), cars.Select(x => x.name));
            // The first three cars stand 10 units apart along z.
            Assert.Equal(new[] { 0f, -10f, -20f }, cars.Take(3).Select(x => x.localPosition.z));

            var old = cars.First();
            OpenWarehouse();
            var locomotive = Model.WarehouseModel.Locomotives[0];
            Click("LocomotiveInfoPanelPrefab(Clone)/EquipButton");
            // The last wagon tab is the empty slot.
            while (StandInPlayer.Screen.Click("LeftButton"))
            {
            }

            // Fills the empty slot, so the train has six wagons.
            Click("WagonInfoPanelPrefab(Clone)/EquipButton");
            // Closing the warehouse shows the world again, and the train's cars are rebuilt.
            Click("CloseButton");

            Assert.Same(locomotive, trainModel.Locomotive);
            Assert.Equal(6, trainModel.Wagons.Count);

            // Unity's object test is false once the object is destroyed.
            Assert.False(old);
            Assert.Equal(Shown(), cars.Select(x => x.name));
        }

        [Fact]
        public void TheStripFillsMovesAndReusesItsSegments()
        {
            var prefab = Resources.Load<WorldSegmentBehaviour>("Segment");
            prefab.Length = 10;
            var asset = Resources.Load<WorldSegmentsBehaviour>("Strip");
            // Settings go on the loaded asset before Instantiate, so the copy starts with them.
            asset.WorldLength = 30;
            asset.SpawnAheadDistance = 10;
            asset.ParallaxSpeedCoefficient = 2;
            asset.WorldSegmentPrefabs = new List<WorldSegmentBehaviour> { prefab };
            var strip = Object.Instantiate(asset);
            strip.SetSpeed(30);

            // 30 a second, twice for the parallax: 2 units a frame.
            Frames(1);
            var first = strip.transform.GetChild(0);
            // The segments began 10 apart at −30 to 10, and each moved 2 units.
            Assert.Equal(new[] { -32f, -22f, -12f, -2f, 8f }, Positions(strip));

            Frames(5);

            // The tail passed WorldLength + Length behind and came back at the head.
            Assert.Equal(5, strip.transform.childCount);
            // Five frames move each segment 10: the first reaches −42, past −40, and returns at 8;
            // the others shift from −22…8 to −32…−2.
            Assert.Equal(new[] { 8f, -32f, -22f, -12f, -2f }, Positions(strip));
            // The same five objects are reused: no new segment is created, and the moved one stays
            // active.
            Assert.True(first.gameObject.activeSelf);
        }

        private static IEnumerable<float> Positions(WorldSegmentsBehaviour strip) =>
            strip.transform.Cast<Transform>().Select(x => (float)Math.Round(x.localPosition.z, 3));

        [Fact]
        public void TheVariationsBlendByTheClockIntoMaterialsLightSkyAndSmoke()
        {
            StartWorld();
            var variations = _world.GetComponent<WorldVariationsBehaviour>();
            var night = new WorldVariationsBehaviour.Variation
            {
                Saturation = 2f, ToneCorrection = 0.5f, FogColorFar = Color.blue, LightIntensity = 3f,
                LightVerticalAngle = 60f, SkyMiddlePosition = 0.8f, SmokeColor = Color.white,
            };
            // The first variation's fields are all zero, so each blended value is the night value
            // times the weight.
            variations.Variations = new List<WorldVariationsBehaviour.Variation> { new WorldVariationsBehaviour.Variation(), night };
            // Fog distance is copied, not blended, so it reads exactly 700.
            variations.MountainsFogDistance = 700f;

            Frames(1);

            // Two variations make the hour two eased blends: to the night in the first half, back in the second.
            var now = DateTime.UtcNow;
            // Phase runs from 0 to 2 over the hour, seconds into the hour divided by 1800.
            var phase = (now.Minute * 60 + now.Second + now.Millisecond / 1000f) / 1800f;
            var blend = phase - Mathf.Floor(phase);
            // Smoothstep easing: at 10 minutes the phase is 1/3, giving (1/9)(7/3) ≈ 0.26.
            blend = blend * blend * (3 - 2 * blend);
            var weight = phase < 1f ? blend : 1f - blend;
            // The tolerance is 1% of the target, which absorbs clock drift since the frame.
            void Blended(float value, float actual) => Assert.Equal(value * weight, actual, value * 0.01);

            Blended(2f, variations.MaterialConfig._Saturation);
            Assert.All(variations.MaterialConfig.Materials, x => Blended(0.5f, x.GetFloat("_ToneCorrection")));
            Assert.Equal(700f, variations.MountainsMaterial.GetFloat("_FogDistance"));
            Blended(3f, variations.WorldDirectionalLight.intensity);
            // DeltaAngle turns the 0 to 360 euler reading into −180 to 180, so 60 degrees compares
            // directly.
            Blended(60f, Mathf.DeltaAngle(0f, variations.WorldDirectionalLight.transform.localEulerAngles.x));
            Blended(0.8f, variations.SkyMaterial.GetFloat("_MiddlePosition"));
            // Blue's b and white's g are 1 while the zero colour's are 0, so each reads the weight
            // itself.
            Blended(1f, variations.SkyMaterial.GetColor("_HorizonColor").b);
            Blended(1f, variations.SmokeMaterial.GetColor("_BaseColor").g);
        }
    }
}
