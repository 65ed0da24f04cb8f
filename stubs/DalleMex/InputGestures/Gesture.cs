// Stand-in for the maker's gesture base (DalleMex.InputGestures): recognises a gesture from the pointers of each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.InputGestures
{
    public abstract class Gesture
    {
        private readonly Func<bool> _canRecognize;
        private readonly int _pointerCount;
        private bool _tracking;
        private bool _failed;

        public bool IsRecognizedAndRecognizing { get; private set; }

        public event Action GestureRecognizedEvent;
        /// <summary>
        /// Raised every frame while recognised, the recognising frame included.
        /// </summary>
        public event Action GestureDraggingEvent;
        public event Action GestureEndedEvent;

        protected Gesture(Func<bool> canRecognize, int pointerCount)
        {
            _canRecognize = canRecognize;
            _pointerCount = pointerCount;
        }

        /// <summary>
        /// Called by InputGestures each frame with the positions of the pressed pointers. The
        /// gesture follows while exactly its number of pointers is down, recognises once it has
        /// moved enough and may, ends when that count changes, and fails (until the pointers lift)
        /// when it may no longer recognise.
        /// </summary>
        internal void Process(List<Vector2> pointers)
        {
            if (pointers.Count != _pointerCount)
            {
                End();
                _tracking = false;
                _failed = false;
                return;
            }
            if (!_tracking)
            {
                _tracking = true;
                Begin(pointers);
            }
            else
            {
                Move(pointers);
            }
            if (_failed)
            {
                return;
            }
            if (IsRecognizedAndRecognizing)
            {
                if (!_canRecognize())
                {
                    End();
                    _failed = true;
                    return;
                }
                GestureDraggingEvent?.Invoke();
            }
            else if (HasMovedEnough() && _canRecognize())
            {
                IsRecognizedAndRecognizing = true;
                GestureRecognizedEvent?.Invoke();
                GestureDraggingEvent?.Invoke();
            }
        }

        protected abstract void Begin(List<Vector2> pointers);

        protected abstract void Move(List<Vector2> pointers);

        protected virtual bool HasMovedEnough()
        {
            return true;
        }

        private void End()
        {
            if (IsRecognizedAndRecognizing)
            {
                IsRecognizedAndRecognizing = false;
                GestureEndedEvent?.Invoke();
            }
        }
    }
}
