// Stand-in for the device's touch screen: turns the Player's drag, pinch and twist commands into touches over a few frames.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace StandInPlayer
{
    public static class Gestures
    {
        private const int Steps = 6;

        private static Vector2 Center => new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);

        public static void Drag(Vector2 from, Vector2 to, Action nextFrame)
        {
            Move(t => new[] { Vector2.Lerp(from, to, t) }, nextFrame);
        }

        /// <summary>
        /// Two fingers around the screen centre end `factor` times as far apart as they began.
        /// </summary>
        public static void Pinch(float factor, Action nextFrame)
        {
            const float startDistance = 200f;
            Move(t =>
            {
                var half = Mathf.Lerp(startDistance, startDistance * factor, t) / 2f;
                return new[] { Center - new Vector2(half, 0f), Center + new Vector2(half, 0f) };
            }, nextFrame);
        }

        /// <summary>
        /// Two fingers around the screen centre turn by `degrees`.
        /// </summary>
        public static void Twist(float degrees, Action nextFrame)
        {
            Move(t =>
            {
                var offset = (Vector2)(Quaternion.Euler(0f, 0f, degrees * t) * new Vector3(100f, 0f, 0f));
                return new[] { Center - offset, Center + offset };
            }, nextFrame);
        }

        /// <summary>
        /// Touches begin at t = 0, move in steps to t = 1 and end there.
        /// </summary>
        private static void Move(Func<float, Vector2[]> positions, Action nextFrame)
        {
            var previous = positions(0f);
            Engine.SetTouches(Touches(previous, previous, TouchPhase.Began));
            nextFrame();
            for (var step = 1; step <= Steps; step++)
            {
                var current = positions(step / (float)Steps);
                Engine.SetTouches(Touches(current, previous, TouchPhase.Moved));
                nextFrame();
                previous = current;
            }

            Engine.SetTouches(Touches(previous, previous, TouchPhase.Ended));
            nextFrame();
            Engine.SetTouches();
        }

        private static Touch[] Touches(Vector2[] positions, Vector2[] previous, TouchPhase phase)
        {
            var touches = new Touch[positions.Length];
            for (var i = 0; i < positions.Length; i++)
            {
                touches[i] = new Touch { fingerId = i, position = positions[i], deltaPosition = positions[i] - previous[i], phase = phase };
            }

            return touches;
        }
    }
}
