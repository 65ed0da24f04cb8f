// Stand-in for Unity's Input (UnityEngine): keys, mouse and touches fed by the host, latched once per frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        /// <summary>
        /// Unity's Stationary phase (value 2) has no member here.
        /// </summary>
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _queuedKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();
        private static Vector2 _queuedMousePosition;
        private static bool _queuedMouseButton;
        private static bool _mouseButton;
        private static bool _mouseButtonDown;
        private static bool _mouseButtonUp;
        private static Touch[] _queuedTouches = new Touch[0];
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _touches.Length;
        public static Gyroscope gyro { get; private set; } = new Gyroscope();

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= _touches.Length)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            return _touches[index];
        }

        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);

        /// <summary>
        /// Only the left button (0) is ever reported here; Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && _mouseButton;
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouseButtonDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && _mouseButtonUp;

        internal static void QueueKey(KeyCode key) => _queuedKeys.Add(key);

        internal static void QueueMouse(Vector2 position, bool leftButtonDown)
        {
            _queuedMousePosition = position;
            _queuedMouseButton = leftButtonDown;
        }

        internal static void QueueTouches(Touch[] touches) => _queuedTouches = (Touch[])touches.Clone();

        /// <summary>Takes what the host fed since the last frame.</summary>
        internal static void Latch()
        {
            _keysDown = new HashSet<KeyCode>(_queuedKeys);
            _queuedKeys.Clear();
            mousePosition = _queuedMousePosition;
            _mouseButtonDown = _queuedMouseButton && !_mouseButton;
            _mouseButtonUp = !_queuedMouseButton && _mouseButton;
            _mouseButton = _queuedMouseButton;
            _touches = _queuedTouches;
        }

        internal static void Reset()
        {
            _queuedKeys.Clear();
            _keysDown.Clear();
            _queuedMousePosition = Vector2.zero;
            _queuedMouseButton = _mouseButton = _mouseButtonDown = _mouseButtonUp = false;
            _queuedTouches = _touches = new Touch[0];
            mousePosition = Vector3.zero;
            gyro = new Gyroscope();
        }
    }
}
