// Stand-in for Android.OS.Looper: what the host (start program, tests) reads of the main queue (see stubs/Android/README.md).
namespace Android.OS
{
    public sealed partial class Looper
    {
        /// <summary>Host: true when no work on the queue falls due within the given time.</summary>
        public bool IsIdle(TimeSpan within)
        {
            lock (_gate)
                return _queue.Count == 0 || _queue[0].When > Clock.ElapsedMilliseconds + (long)within.TotalMilliseconds;
        }
    }
}
