// Stand-in for Unity's coroutine scheduler (UnityEngine): Coroutine and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's WaitForSeconds, this one does not derive from YieldInstruction.
    /// </summary>
    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class Coroutine
    {
        internal enum WaitKind
        {
            NextFrame,
            Seconds,
            EndOfFrame
        }

        internal readonly MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal WaitKind Wait;
        internal int YieldFrame;
        internal bool EndOfFrameYield;
        internal float ResumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Stack.Push(routine);
        }
    }

    /// <summary>Keeps the running coroutines in start order and resumes them in the frame loop.</summary>
    internal static class Coroutines
    {
        private static readonly List<Coroutine> _running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            _running.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _running)
            {
                if (ReferenceEquals(c.Owner, owner))
                {
                    c.Done = true;
                }
            }
        }

        internal static void Clear() => _running.Clear();

        /// <summary>Resumes the coroutines waiting on a frame or on seconds that have elapsed.</summary>
        internal static void ResumeAfterUpdate() => Resume(false);

        internal static void ResumeEndOfFrame() => Resume(true);

        private static void Resume(bool endOfFrame)
        {
            int frame = Time.frameCount;
            foreach (Coroutine c in _running.ToArray())
            {
                if (c.Done || !c.Owner || !c.Owner.gameObject.activeInHierarchy)
                {
                    c.Done = true;
                    continue;
                }
                bool due;
                switch (c.Wait)
                {
                    case Coroutine.WaitKind.EndOfFrame:
                        due = endOfFrame && !(c.YieldFrame == frame && c.EndOfFrameYield);
                        break;
                    case Coroutine.WaitKind.NextFrame:
                        due = !endOfFrame && c.YieldFrame < frame;
                        break;
                    default:
                        due = !endOfFrame && c.YieldFrame < frame && Time.time >= c.ResumeAt;
                        break;
                }
                if (due)
                {
                    Step(c);
                }
            }
            _running.RemoveAll(c => c.Done);
        }

        /// <summary>Runs the coroutine until its next yield.</summary>
        private static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                IEnumerator top = c.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Done = true;
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0)
                    {
                        c.Done = true;
                    }
                    continue;
                }
                c.YieldFrame = Time.frameCount;
                c.EndOfFrameYield = Engine.InEndOfFrame;
                switch (top.Current)
                {
                    case null:
                        c.Wait = Coroutine.WaitKind.NextFrame;
                        return;
                    case WaitForSeconds wait:
                        c.Wait = Coroutine.WaitKind.Seconds;
                        c.ResumeAt = Time.time + wait.Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.Wait = Coroutine.WaitKind.EndOfFrame;
                        return;
                    case IEnumerator nested:
                        c.Stack.Push(nested);
                        continue;
                    // Any other yielded value resumes on the next frame here, including a
                    // Coroutine. In Unity, yielding a Coroutine waits until it finishes.
                    default:
                        c.Wait = Coroutine.WaitKind.NextFrame;
                        return;
                }
            }
        }
    }
}
