/*
 * Turns the train model's speed into an angular speed and spins this object about the vertical
 * axis at distance Radius from its pivot. Each frame it passes the resulting rim speed to the
 * train and to every segment strip. Start applies the saved sound and music settings and jumps
 * straight to the target speed. Update eases toward the target, rotates, and then passes the speed
 * on, in that order.
 */
using System;
using System.Collections.Generic;
using AI.Trains;
using Game.Model.Player;
using Game.Presentation.World.Segments;
using DalleMex.Common;
using UnityEngine;

namespace Game.Presentation.World
{
    public class LocalWorldBehaviour : PixelUnityBehavior<PresentationContext>
    {
        public float Radius = 1000;
        public float MaxModelSpeed = 500;
        public float MaxAngleSpeed = 5;
        public float Acceleration = 0.1f;
        public AITrainBehaviour Train;
        public List<WorldSegmentsBehaviour> Segments;

        /// <summary>
        /// Degrees per second are converted to radians and multiplied by Radius to give linear
        /// speed at the rim. Example: 5 deg/s with Radius 1000 gives about 87.3 units per second.
        /// </summary>
        private float WorldSpeed => _currentAngleSpeed * Mathf.Deg2Rad * Radius;
        
        public float _currentAngleSpeed;
        private float _currentAngle;

        private void Start()
        {
            Context.SoundManager.Enabled = Context.GameModel.WarehouseModel.WarehouseData.SoundEnabled;
            Context.MusicManager.Enabled = Context.GameModel.WarehouseModel.WarehouseData.MusicEnabled;
            UpdateSpeed(true);
        }

        private void Update()
        {
            UpdateSpeed(false);
            Animate();
            UpdateTrain();
            UpdateSegments();
        }

        private void UpdateSpeed(bool setToTargetSpeed)
        {
            // Capping the frame time at 0.1 s keeps one long frame from advancing the easing too
            // far.
            float deltaSeconds = Mathf.Min(Time.deltaTime, 0.1f);
            float modelSpeed = Mathf.Min(MaxModelSpeed, (float) Context.GameModel.TrainModel.Speed);
            // An active Navigator boost doubles the model speed, still capped at MaxModelSpeed.
            if (Context.GameModel.WarehouseModel.GetBoostData(BoostType.Navigator).IsActive(DateTime.UtcNow)) {
                modelSpeed = Mathf.Min(MaxModelSpeed, modelSpeed * 2);
            }
            
            // The train's limit is set before the durability check, so it keeps a nonzero limit
            // even while the world is stopping. Example: model 250, MaxModelSpeed 500 and
            // MaxAngleSpeed 5 give 2.5.
            float maxAngleSpeed = MaxAngleSpeed * modelSpeed / MaxModelSpeed;
            Train.SetMaxSpeed(maxAngleSpeed);

            // With durability below 1 the target speed is zero, so the world eases to a stop
            // rather than halting at once.
            if (Context.GameModel.WarehouseModel.CurrentDurability < 1) {
                modelSpeed = 0;
            }
            
            float angleSpeed = MaxAngleSpeed * modelSpeed / MaxModelSpeed;

            if (setToTargetSpeed) {
                _currentAngleSpeed = angleSpeed;
            }
            else {
                // The lerp factor is frame time times Acceleration. At 60 fps with 0.1 that is
                // about 0.0017 per frame, so the speed approaches its target slowly.
                _currentAngleSpeed = Mathf.Lerp(_currentAngleSpeed, angleSpeed, deltaSeconds * Acceleration);    
            }
        }

        private void Animate()
        {
            _currentAngle += _currentAngleSpeed * Time.deltaTime;

            // Only one turn is removed per frame, which is enough while the angle speed stays far
            // below 360 degrees per frame.
            if (_currentAngle > 360) {
                _currentAngle -= 360;
            }

            transform.localRotation = Quaternion.AngleAxis(_currentAngle, Vector3.up);
            // The position is set after the rotation, so the offset follows the rotated right axis
            // and the object circles its pivot.
            transform.localPosition = -transform.right * Radius;
        }

        private void UpdateTrain()
        {
            Train.SetSpeed(WorldSpeed);
        }

        private void UpdateSegments()
        {
            Segments.ForEach(x =>
            {
                x.SetSpeed(WorldSpeed);
            });
        }
    }
}
