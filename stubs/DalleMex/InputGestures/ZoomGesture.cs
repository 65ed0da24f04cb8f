// Stand-in for the maker's ZoomGesture (DalleMex.InputGestures): two fingers pinching.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.InputGestures
{
    public class ZoomGesture : Gesture
    {
        private float _previousDistance;
        private float _currentDistance;

        /// <summary>
        /// Current finger distance over the previous frame's; above 1 when pinching out.
        /// </summary>
        public float ZoomDeltaFactor => _previousDistance > 0f ? _currentDistance / _previousDistance : 1f;

        public ZoomGesture(Func<bool> canRecognize) : base(canRecognize, 2)
        {
        }

        protected override void Begin(List<Vector2> pointers)
        {
            _previousDistance = _currentDistance = Distance(pointers);
        }

        protected override void Move(List<Vector2> pointers)
        {
            _previousDistance = _currentDistance;
            _currentDistance = Distance(pointers);
        }

        private static float Distance(List<Vector2> pointers)
        {
            float dx = pointers[1].x - pointers[0].x;
            float dy = pointers[1].y - pointers[0].y;
            return MathF.Sqrt(dx * dx + dy * dy);
        }
    }
}
