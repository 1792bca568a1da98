// Stand-in for Daimajia's SwipeLayout: a FrameLayout whose surface opens and closes on Open/Close (no drag), telling its swipe listeners.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Com.Daimajia.Swipe
{
    public partial class SwipeLayout : FrameLayout
    {
        private readonly List<ISwipeListener> _swipeListeners = new List<ISwipeListener>();
        private Status _openStatus = Status.Close;

        public SwipeLayout(Context context) : base(context)
        {
        }

        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SwipeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public enum Status
        {
            Middle,
            Open,
            Close,
        }

        public Status GetOpenStatus() => _openStatus;

        public void AddSwipeListener(ISwipeListener l) => _swipeListeners.Add(l);

        public void Open() => Open(true);

        public void Open(bool smooth)
        {
            if (_openStatus == Status.Open)
                return;
            _swipeListeners.ForEach(l => l.OnStartOpen(this));
            _openStatus = Status.Open;
            _swipeListeners.ForEach(l => l.OnOpen(this));
        }

        public void Close() => Close(true);

        public void Close(bool smooth)
        {
            if (_openStatus == Status.Close)
                return;
            _swipeListeners.ForEach(l => l.OnStartClose(this));
            _openStatus = Status.Close;
            _swipeListeners.ForEach(l => l.OnClose(this));
        }

        public partial interface ISwipeListener : IJavaObject
        {
            void OnStartOpen(SwipeLayout p0);

            void OnOpen(SwipeLayout p0);

            void OnStartClose(SwipeLayout p0);

            void OnClose(SwipeLayout p0);

            void OnUpdate(SwipeLayout p0, int p1, int p2);

            void OnHandRelease(SwipeLayout p0, float p1, float p2);
        }
    }
}
