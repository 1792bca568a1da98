// Stand-in for Android.OS.Handler: posts work to a looper's queue (see stubs/Android/README.md).
namespace Android.OS
{
    public partial class Handler : Java.Lang.Object
    {
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper)
        {
        }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            Looper.Enqueue(this, action, 0);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.Enqueue(this, action, delayMillis);
            return true;
        }

        public void RemoveCallbacks(Action action) => Looper.Remove(this, action);

        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.Remove(this, null);
    }
}
