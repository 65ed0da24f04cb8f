// Stand-in for the maker's RotateGesture (DalleMex.InputGestures): two fingers turning about their midpoint.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.InputGestures
{
    public class RotateGesture : Gesture
    {
        private float _previousAngle;
        private float _currentAngle;

        public Vector2 RotateCenterPositionPixels { get; private set; }

        /// <summary>
        /// Turn of the line between the fingers since the previous frame; counter-clockwise is positive.
        /// </summary>
        public float RotateDeltaAngleDegrees
        {
            get
            {
                float delta = (_currentAngle - _previousAngle) % 360f;
                if (delta > 180f)
                {
                    delta -= 360f;
                }
                else if (delta <= -180f)
                {
                    delta += 360f;
                }
                return delta;
            }
        }

        public RotateGesture(Func<bool> canRecognize) : base(canRecognize, 2)
        {
        }

        protected override void Begin(List<Vector2> pointers)
        {
            RotateCenterPositionPixels = Center(pointers);
            _previousAngle = _currentAngle = Angle(pointers);
        }

        protected override void Move(List<Vector2> pointers)
        {
            RotateCenterPositionPixels = Center(pointers);
            _previousAngle = _currentAngle;
            _currentAngle = Angle(pointers);
        }

        private static Vector2 Center(List<Vector2> pointers)
        {
            return new Vector2((pointers[0].x + pointers[1].x) / 2f, (pointers[0].y + pointers[1].y) / 2f);
        }

        private static float Angle(List<Vector2> pointers)
        {
            return MathF.Atan2(pointers[1].y - pointers[0].y, pointers[1].x - pointers[0].x) * 180f / MathF.PI;
        }
    }
}
