// Stand-in for Unity's UnitySynchronizationContext (UnityEngine): async/await continuations run inside the frame loop.
using System.Collections.Concurrent;
using System.Threading;

namespace UnityEngine.StandIn
{
    internal sealed class FrameSynchronizationContext : SynchronizationContext
    {
        private readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> _posted =
            new ConcurrentQueue<(SendOrPostCallback, object)>();
        private Thread _thread;

        /// <summary>Makes this the context of the calling thread (the thread that runs frames).</summary>
        internal void Install()
        {
            _thread = Thread.CurrentThread;
            if (Current != this)
            {
                SetSynchronizationContext(this);
            }
        }

        internal void InstallIfNone()
        {
            if (Current == null || (Current is FrameSynchronizationContext && Current != this))
            {
                Install();
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == _thread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(s =>
                {
                    d(s);
                    done.Set();
                }, state);
                done.Wait();
            }
        }

        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs what was posted before this call; what those post in turn waits for the next frame.</summary>
        internal void RunPosted()
        {
            int count = _posted.Count;
            for (int i = 0; i < count && _posted.TryDequeue(out var item); i++)
            {
                try
                {
                    item.callback(item.state);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
