// Stand-in for the maker's InputGestures component (DalleMex.InputGestures): drives its gestures from touches and the mouse each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DalleMex.InputGestures
{
    public class InputGestures : MonoBehaviour
    {
        private readonly List<Gesture> _gestures = new List<Gesture>();
        private readonly List<Vector2> _pointers = new List<Vector2>();

        public void AddGesture(Gesture gesture)
        {
            _gestures.Add(gesture);
        }

        /// <summary>
        /// The pointers are the touches still down, or the mouse while its left button is held and
        /// no finger touches.
        /// </summary>
        private void Update()
        {
            _pointers.Clear();
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled)
                {
                    _pointers.Add(touch.position);
                }
            }
            if (Input.touchCount == 0 && Input.GetMouseButton(0))
            {
                Vector3 mouse = Input.mousePosition;
                _pointers.Add(new Vector2(mouse.x, mouse.y));
            }
            foreach (var gesture in _gestures.ToArray())
            {
                gesture.Process(_pointers);
            }
        }
    }
}
