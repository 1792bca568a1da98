// Stand-in for the WeakEvent package (not served here): only the members Core calls.
// Subscribers are held through weak references, so a collected subscriber is dropped.
using System.Reflection;

namespace WeakEvent
{
    public class WeakEventSource<TEventArgs>
    {
        private readonly List<(WeakReference Target, MethodInfo Method)> _handlers = new();

        public void Subscribe(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                return;

            lock (_handlers)
            {
                foreach (var single in handler.GetInvocationList())
                    _handlers.Add((single.Target == null ? null : new WeakReference(single.Target), single.Method));
            }
        }

        public void Unsubscribe(EventHandler<TEventArgs> handler)
        {
            if (handler == null)
                return;

            lock (_handlers)
            {
                foreach (var single in handler.GetInvocationList())
                {
                    var index = _handlers.FindLastIndex(h => h.Method == single.Method && h.Target?.Target == single.Target);
                    if (index >= 0)
                        _handlers.RemoveAt(index);
                }
            }
        }

        public void Raise(object sender, TEventArgs args)
        {
            var live = new List<(object Target, MethodInfo Method)>();
            lock (_handlers)
            {
                _handlers.RemoveAll(h => h.Target != null && !h.Target.IsAlive);
                foreach (var (target, method) in _handlers)
                {
                    var strongTarget = target?.Target;
                    if (target == null || strongTarget != null)
                        live.Add((strongTarget, method));
                }
            }

            foreach (var (target, method) in live)
            {
                try
                {
                    method.Invoke(target, new object[] { sender, args });
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    // Throws the handler's own exception with its stack rather than reflection's
                    // wrapper, as a handler called through a delegate would in the package; later
                    // handlers are then not called.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
        }
    }
}
