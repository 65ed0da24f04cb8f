// Stand-in for the maker's PanGesture (DalleMex.InputGestures): one finger (or the left mouse button) dragging.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.InputGestures
{
    public class PanGesture : Gesture
    {
        /// <summary>
        /// Fraction of the screen width the finger must move before the pan is recognised.
        /// </summary>
        public float MinPanDistance { get; set; } = 0.01f;

        public Vector2 DragStartPositionPixels { get; private set; }
        public Vector2 DragCurrentPositionPixels { get; private set; }
        public Vector2 DragPreviousPositionPixels { get; private set; }

        public PanGesture(Func<bool> canRecognize) : base(canRecognize, 1)
        {
        }

        protected override void Begin(List<Vector2> pointers)
        {
            DragStartPositionPixels = DragPreviousPositionPixels = DragCurrentPositionPixels = pointers[0];
        }

        protected override void Move(List<Vector2> pointers)
        {
            DragPreviousPositionPixels = DragCurrentPositionPixels;
            DragCurrentPositionPixels = pointers[0];
        }

        protected override bool HasMovedEnough()
        {
            float dx = DragCurrentPositionPixels.x - DragStartPositionPixels.x;
            float dy = DragCurrentPositionPixels.y - DragStartPositionPixels.y;
            return MathF.Sqrt(dx * dx + dy * dy) >= MinPanDistance * Screen.width;
        }
    }
}
