// Stand-in for Android.Views.View and ViewGroup (see stubs/Android/README.md).
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    /// <summary>
    /// A node of the view tree: properties keep what is set, events are raised when what they
    /// report happens (PerformClick raises Click, focus changes raise FocusChange ...). Measure,
    /// layout and draw do no work of their own.
    /// </summary>
    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        ViewStates _visibility;
        bool _enabled = true;
        Drawable _background;

        public View(Context context) : this(context, null)
        {
        }

        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            Context = context;
            Id = NoId;
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Id = NoId;
        }

        public Context Context { get; private set; }

        public Resources Resources => Context?.Resources;

        public virtual int Id { get; set; }

        static int _nextGeneratedId;

        /// <summary>An id for a view made in code, unused by the app's R (whose ids start at 0x7f000000).</summary>
        public static int GenerateViewId() => Interlocked.Increment(ref _nextGeneratedId);

        public virtual Java.Lang.Object Tag { get; set; }

        /// <summary>Nothing sets a keyed tag here (layouts' tag elements are not read), so there is none to get.</summary>
        public Java.Lang.Object GetTag(int key) => null;

        public IViewParent Parent { get; internal set; }

        public View RootView => Parent is View parent ? parent.RootView : this;

        public virtual ViewStates Visibility
        {
            get => _visibility;
            set
            {
                if (_visibility == value)
                    return;
                _visibility = value;
                if (value != ViewStates.Visible && IsFocused)
                    ClearFocus();
                DispatchVisibilityChanged(this, value);
            }
        }

        /// <summary>True when this view and every ancestor are visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (Parent is not View parent || parent.IsShown);

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                RefreshDrawableState();
            }
        }

        public virtual bool Selected { get; set; }

        public virtual bool Activated { get; set; }

        public virtual bool Clickable { get; set; }

        public virtual bool HapticFeedbackEnabled { get; set; } = true;

        public virtual bool ClipToOutline { get; set; }

        public virtual string ContentDescription { get; set; }

        public virtual float Alpha { get; set; } = 1;

        public virtual float Rotation { get; set; }

        public virtual float TranslationX { get; set; }

        public virtual float TranslationY { get; set; }

        public virtual float ScaleX { get; set; } = 1;

        public virtual float ScaleY { get; set; } = 1;

        public int ScrollX { get; set; }

        public int ScrollY { get; set; }

        public virtual void ScrollTo(int x, int y) => (ScrollX, ScrollY) = (x, y);

        public float GetX() => Left + TranslationX;

        public void SetX(float x) => TranslationX = x - Left;

        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

        public virtual Drawable Background
        {
            get => _background;
            set => _background = value;
        }

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public virtual void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Context.GetDrawable(resid);

        public int PaddingTop { get; private set; }

        public int PaddingBottom { get; private set; }

        /// <summary>
        /// Only top and bottom are kept, and left and right are dropped, whereas Android stores all
        /// four paddings.
        /// </summary>
        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingTop = top;
            PaddingBottom = bottom;
        }

        public View FindViewById(int id) => id == NoId ? null : FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        // Main thread

        static Handler _mainHandler;

        static Handler MainHandler => _mainHandler ??= new Handler(Looper.MainLooper);

        /// <summary>Queues the action on the main thread, after the work queued before it.</summary>
        public bool Post(Action action) => MainHandler.Post(action);

        // Click and touch

        EventHandler _click;

        /// <summary>A handler makes the view clickable, as a click listener does.</summary>
        public event EventHandler Click
        {
            add
            {
                _click += value;
                Clickable = true;
            }
            remove => _click -= value;
        }

        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnClickListener(IOnClickListener listener)
        {
            _clickListener = listener;
            Clickable = true;
        }

        IOnClickListener _clickListener;

        internal IOnClickListener ClickListener => _clickListener;

        /// <summary>A tap: raises Click (and the click listener) when the view is enabled; true when something handled it.</summary>
        public virtual bool PerformClick()
        {
            // Android's performClick ignores Enabled and returns false only when no click listener
            // is set; here a disabled view gives false without calling either handler.
            if (!Enabled || (_click == null && _clickListener == null))
                return false;
            _clickListener?.OnClick(this);
            _click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null && Enabled)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                    return true;
            }
            return OnTouchEvent(e);
        }

        /// <summary>An up after a down on an enabled view is a tap.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            // Any Up on an enabled view clicks, whatever came before; Android's onTouchEvent
            // clicks on an up only when an earlier down has pressed the view.
            if (e.Action == MotionEventActions.Up && Enabled)
                return PerformClick();
            return Clickable;
        }

        /// <summary>
        /// Always true and nothing vibrates; Android's returns false when the view is not attached
        /// or, without IgnoreGlobalSetting, when HapticFeedbackEnabled is false.
        /// </summary>
        public virtual bool PerformHapticFeedback(FeedbackConstants feedbackConstant, FeedbackFlags flags) => true;

        // Focus

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public bool IsFocused { get; private set; }

        public IBinder WindowToken => IsAttachedToWindow ? WindowBinder.Instance : null;

        public bool RequestFocus()
        {
            // Any enabled, visible view can take focus here; Android's requestFocus also refuses a
            // view that is not focusable.
            if (!Enabled || Visibility != ViewStates.Visible)
                return false;
            if (IsFocused)
                return true;
            (RootView.FindFocus())?.ClearFocus();
            SetFocused(true);
            return true;
        }

        public virtual void ClearFocus()
        {
            if (IsFocused)
                SetFocused(false);
        }

        public virtual View FindFocus() => IsFocused ? this : null;

        void SetFocused(bool focused)
        {
            IsFocused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focused));
        }

        // Measure, layout and draw: kept sizes, no work

        public int Left { get; private set; }

        public int Top { get; private set; }

        public int Right { get; private set; }

        public int Bottom { get; private set; }

        public int Width => Right - Left;

        public int Height => Bottom - Top;

        public int MeasuredWidth { get; private set; }

        public int MeasuredHeight { get; private set; }

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        /// <summary>Nothing adds a layout-change listener here, so there is none to remove.</summary>
        public void RemoveOnLayoutChangeListener(IOnLayoutChangeListener listener)
        {
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        /// <summary>
        /// Takes the spec's size whatever its mode; Android's default uses the suggested minimum
        /// size when the mode is Unspecified.
        /// </summary>
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(MeasureSpec.GetSize(widthMeasureSpec), MeasureSpec.GetSize(heightMeasureSpec));

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        /// <summary>Places the view; when its bounds change, OnSizeChanged and the LayoutChange handlers hear of it.</summary>
        public virtual void Layout(int l, int t, int r, int b)
        {
            int oldL = Left, oldT = Top, oldR = Right, oldB = Bottom;
            var changed = l != oldL || t != oldT || r != oldR || b != oldB;
            (Left, Top, Right, Bottom) = (l, t, r, b);
            if (r - l != oldR - oldL || b - t != oldB - oldT)
                OnSizeChanged(r - l, b - t, oldR - oldL, oldB - oldT);
            OnLayout(changed, l, t, r, b);
            if (!changed)
                return;
            // Only the horizontal edges are passed, while Android's layout-change listener gets
            // all four new and old edges.
            LayoutChange?.Invoke(this, new LayoutChangeEventArgs(l, r, oldL, oldR));
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        public virtual void RequestLayout()
        {
        }

        public void Invalidate()
        {
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        // Drawable state

        public virtual int[] OnCreateDrawableState(int extraSpace) => new int[extraSpace];

        /// <summary>
        /// Copies after the first 0 and drops what does not fit, so base {5,0,0} with {7,8,9} gives
        /// {5,7,8}; Android's copies after the last nonzero entry and throws when the array is too
        /// short.
        /// </summary>
        protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
        {
            var free = Array.IndexOf(baseState, 0);
            if (free < 0)
                free = baseState.Length;
            Array.Copy(additionalState, 0, baseState, free, Math.Min(additionalState.Length, baseState.Length - free));
            return baseState;
        }

        /// <summary>
        /// Empty here, while Android's marks the state dirty and calls drawableStateChanged so
        /// drawables update.
        /// </summary>
        public void RefreshDrawableState()
        {
        }

        /// <summary>The states the view draws with (a view's own ones added in OnCreateDrawableState).</summary>
        public int[] DrawableState => OnCreateDrawableState(0);

        // Window

        public bool IsAttachedToWindow { get; private set; }

        internal void DispatchAttachedToWindow(bool attached)
        {
            if (IsAttachedToWindow == attached)
                return;
            IsAttachedToWindow = attached;
            if (attached)
                OnAttachedToWindow();
            else
                OnDetachedFromWindow();
            if (this is ViewGroup group)
                foreach (var child in group.Children)
                    child.DispatchAttachedToWindow(attached);
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnFinishInflate()
        {
        }

        internal void FinishInflate() => OnFinishInflate();

        // Animation

        ViewPropertyAnimator _animator;

        public ViewPropertyAnimator Animate() => _animator ??= new ViewPropertyAnimator(this);

        public Animations.Animation Animation { get; private set; }

        /// <summary>Runs the animation at once: it jumps to its end.</summary>
        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            animation.RunToEnd();
        }

        public void ClearAnimation()
        {
            Animation?.Cancel();
            Animation = null;
        }

        public override string ToString() => $"{GetType().Name}(id {Id})";

        public partial interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        public partial interface IOnLayoutChangeListener : IJavaObject
        {
            void OnLayoutChange(View v, int left, int top, int right, int bottom, int oldLeft, int oldTop, int oldRight, int oldBottom);
        }

        public static partial class MeasureSpec
        {
            const int ModeMask = 3 << 30;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);

            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; private set; }
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                HasFocus = hasFocus;
            }

            public FocusChangeEventArgs(bool handled, bool hasFocus) : this(hasFocus)
            {
            }

            public bool HasFocus { get; private set; }
        }

        public partial class LayoutChangeEventArgs : EventArgs
        {
            internal LayoutChangeEventArgs(int left, int right, int oldLeft, int oldRight) => (Left, Right, OldLeft, OldRight) = (left, right, oldLeft, oldRight);

            public int Left { get; }

            public int Right { get; }

            public int OldLeft { get; }

            public int OldRight { get; }
        }
    }

    public abstract partial class ViewGroup : View
    {
        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
