// Stand-in for Daimajia's SwipeLayout: a FrameLayout whose last child is the surface and the others the bottom views under it, out of sight and
// touch while the row is closed. A drag to the left past the touch slop opens the row (the surface slides off the bottom views, which show), one
// to the right or Close closes it; the swipe listeners hear start open and open, start close and close.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.Daimajia.Swipe
{
    public partial class SwipeLayout : FrameLayout
    {
        float TouchSlop => ViewConfiguration.Get(Context).ScaledTouchSlop;
        readonly List<ISwipeListener> _listeners = new List<ISwipeListener>();
        bool _open, _dragging;
        float _downX, _downY;

        public SwipeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void AddSwipeListener(ISwipeListener l) => _listeners.Add(l);

        public void Close() => Close(true);

        public void Close(bool smooth)
        {
            if (!_open)
                return;
            Tell(l => l.OnStartClose(this));
            Show(false);
            Tell(l => l.OnClose(this));
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            Show(false);
        }

        void Show(bool open)
        {
            _open = open;
            for (var i = 0; i < ChildCount - 1; i++)
                GetChildAt(i).Visibility = open ? ViewStates.Visible : ViewStates.Invisible;
        }

        void Tell(Action<ISwipeListener> told)
        {
            foreach (var l in _listeners.ToList())
                told(l);
        }

        // A drag that moves the surface: to the left on a closed row, to the right on an open one; the layout takes it from its children.
        bool Drags(MotionEvent ev)
        {
            var dx = ev.GetX() - _downX;
            return Math.Abs(dx) > TouchSlop && Math.Abs(dx) > Math.Abs(ev.GetY() - _downY) && (dx < 0) != _open;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (ev.ActionMasked == MotionEventActions.Down)
                (_downX, _downY) = (ev.GetX(), ev.GetY());
            return ev.ActionMasked == MotionEventActions.Move && Drags(ev);
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            switch (ev.ActionMasked)
            {
                case MotionEventActions.Down:
                    (_downX, _downY) = (ev.GetX(), ev.GetY());
                    break;
                case MotionEventActions.Move when !_dragging && Drags(ev):
                    _dragging = true;
                    if (!_open)
                        Tell(l => l.OnStartOpen(this));
                    break;
                case MotionEventActions.Up when _dragging && _open:
                    _dragging = false;
                    Close();
                    break;
                case MotionEventActions.Up when _dragging:
                    _dragging = false;
                    Show(true);
                    Tell(l => l.OnOpen(this));
                    break;
                // A drag taken over by a parent: a row that was opening slides back closed.
                case MotionEventActions.Cancel when _dragging:
                    _dragging = false;
                    if (!_open)
                        Tell(l => l.OnClose(this));
                    break;
            }
            return true;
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
