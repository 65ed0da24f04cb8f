using System.Collections.Generic;
using DalleMex.Common;
using Game.Presentation;
using UnityEngine;

namespace AI.Trains
{
    /// <summary>
    /// Shows the player's train: the locomotive, then each wagon, loaded by asset name and lined up
    /// one after another under this object. The train runs forward at the speed it is given, never
    /// above its max speed.
    /// </summary>
    public class AITrainBehaviour : PixelUnityBehavior<PresentationContext>
    {
        private const float _carSpacing = 10f;

        private readonly List<Transform> _cars = new List<Transform>();

        private float _maxSpeed;
        private float _speed;

        /// <summary>
        /// Rebuilds the cars each time the world shows again, so the train shows what is equipped.
        /// </summary>
        private void OnEnable()
        {
            Respawn();
        }

        private void Update()
        {
            float speed = Mathf.Min(_speed, _maxSpeed);
            transform.localPosition += transform.localRotation * Vector3.forward * (speed * Time.deltaTime);
        }

        public void SetMaxSpeed(float maxSpeed)
        {
            _maxSpeed = maxSpeed;
        }

        public void SetSpeed(float speed)
        {
            _speed = speed;
        }

        /// <summary>
        /// Replaces the shown cars with the train model's current locomotive and wagons.
        /// </summary>
        public void Respawn()
        {
            foreach (Transform car in _cars)
            {
                Destroy(car.gameObject);
            }
            _cars.Clear();

            var trainModel = Context.GameModel.TrainModel;
            SpawnCar(trainModel.Locomotive.LocoDef.AssetName);
            foreach (var wagon in trainModel.Wagons)
            {
                SpawnCar(wagon.WagonDef.AssetName);
            }
        }

        private void SpawnCar(string assetName)
        {
            // LoadPrefab logs an asset it cannot find; the train is shown without that car.
            Transform prefab = Context.AssetManager.LoadPrefab<Transform>(assetName);
            if (prefab == null)
            {
                return;
            }

            Transform car = Instantiate(prefab, transform);
            // Each car sits one spacing behind the previous one, the locomotive at the front.
            car.localPosition = Vector3.back * (_cars.Count * _carSpacing);
            car.localRotation = Quaternion.identity;
            _cars.Add(car);
        }
    }
}
