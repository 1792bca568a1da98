// Stand-in for Android.OS.Looper: the main thread's message queue (see stubs/Android/README.md).
using System.Diagnostics;

namespace Android.OS
{
    public sealed partial class Looper : Java.Lang.Object
    {
        static readonly Stopwatch Clock = Stopwatch.StartNew();

        readonly object _gate = new object();
        readonly List<Message> _queue = new List<Message>();
        System.Threading.Thread _thread;

        Looper()
        {
            SynchronizationContext = new LooperSynchronizationContext(this);
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>Posts to this looper's queue; set as the current context while the queue runs.</summary>
        public SynchronizationContext SynchronizationContext { get; }

        /// <summary>True on the thread that runs (or last ran) this queue: the main thread.</summary>
        public bool IsCurrentThread => _thread == System.Threading.Thread.CurrentThread;

        /// <summary>
        /// Host: runs the queue on the calling thread, which is the main thread while it runs, until
        /// the condition holds (checked after each message; true) or the timeout
        /// passes (false). Delayed work runs when due. An exception thrown by work reaches the caller.
        /// </summary>
        public bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            var deadline = timeout == Timeout.InfiniteTimeSpan ? long.MaxValue : Clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            return Run(() =>
            {
                while (true)
                {
                    if (condition())
                        return true;
                    // Waits in short slices, so that a condition met off the queue is seen soon.
                    var message = Next(Math.Min(deadline, Clock.ElapsedMilliseconds + 50));
                    if (message != null)
                        message.Callback();
                    else if (Clock.ElapsedMilliseconds >= deadline)
                        return condition();
                }
            });
        }

        T Run<T>(Func<T> body)
        {
            var previousThread = _thread;
            var previousContext = SynchronizationContext.Current;
            _thread = System.Threading.Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            try
            {
                return body();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previousContext);
                if (previousThread != null)
                    _thread = previousThread;
            }
        }

        /// <summary>Takes the first due message, waiting until the deadline (a Clock time) for one.</summary>
        Message Next(long deadline)
        {
            lock (_gate)
            {
                while (true)
                {
                    var now = Clock.ElapsedMilliseconds;
                    if (_queue.Count > 0 && _queue[0].When <= now)
                    {
                        var message = _queue[0];
                        _queue.RemoveAt(0);
                        return message;
                    }
                    if (now >= deadline)
                        return null;
                    var wake = _queue.Count > 0 ? Math.Min(_queue[0].When, deadline) : deadline;
                    Monitor.Wait(_gate, wake == long.MaxValue ? Timeout.Infinite : (int)Math.Min(int.MaxValue, wake - now));
                }
            }
        }

        internal void Enqueue(Action callback, long delayMillis)
        {
            lock (_gate)
            {
                var message = new Message(callback, Clock.ElapsedMilliseconds + Math.Max(0, delayMillis));
                var index = _queue.FindIndex(m => m.When > message.When);
                _queue.Insert(index < 0 ? _queue.Count : index, message);
                Monitor.PulseAll(_gate);
            }
        }

        sealed record Message(Action Callback, long When);

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper) => _looper = looper;

            public override void Post(SendOrPostCallback d, object state) => _looper.Enqueue(() => d(state), 0);

            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                Exception error = null;
                Post(_ => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } }, null);
                done.Wait();
                if (error != null)
                    throw error;
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
