// Stand-in for the JNI reference tables of Android for .NET: every Java object has a handle that maps back to it.
namespace Java.Interop
{
    /// <summary>
    /// Handles of managed peers map back to them weakly; local references (strings, lists and maps the
    /// binding code passes, classes) are held until DeleteLocalRef.
    /// </summary>
    internal static class JniHandles
    {
        static readonly object gate = new object();
        static readonly Dictionary<IntPtr, WeakReference<object>> peers = new Dictionary<IntPtr, WeakReference<object>>();
        static readonly Dictionary<IntPtr, object> locals = new Dictionary<IntPtr, object>();
        static long next = 0x1000;

        public static IntPtr NewPeer(object peer)
        {
            lock (gate)
            {
                var handle = new IntPtr(next += 8);
                if (peers.Count % 4096 == 4095)
                    foreach (var gone in peers.Where(p => !p.Value.TryGetTarget(out _)).Select(p => p.Key).ToList())
                        peers.Remove(gone);
                peers[handle] = new WeakReference<object>(peer);
                return handle;
            }
        }

        public static IntPtr SetPeer(IntPtr handle, object peer)
        {
            lock (gate)
            {
                peers[handle] = new WeakReference<object>(peer);
                locals.Remove(handle);
                return handle;
            }
        }

        public static IntPtr NewLocal(object value)
        {
            if (value == null)
                return IntPtr.Zero;
            if (value is Android.Runtime.IJavaObject peer)
                return peer.Handle;
            lock (gate)
            {
                var handle = new IntPtr(next += 8);
                locals[handle] = value;
                return handle;
            }
        }

        public static object Get(IntPtr handle)
        {
            if (handle == IntPtr.Zero)
                return null;
            lock (gate)
            {
                if (locals.TryGetValue(handle, out var value))
                    return value;
                if (peers.TryGetValue(handle, out var weak) && weak.TryGetTarget(out var peer))
                    return peer;
            }
            throw new ArgumentException($"JNI handle 0x{handle:x} refers to no object.", nameof(handle));
        }

        public static void DeleteLocal(IntPtr handle)
        {
            lock (gate)
                locals.Remove(handle);
        }
    }
}
