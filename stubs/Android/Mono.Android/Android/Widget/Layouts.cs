// Stand-in for Android.Widget's layouts (FrameLayout, LinearLayout, RelativeLayout, ScrollView, TableLayout, ViewAnimator): child lists with their layout parameters kept (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : this(context, null)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public GravityFlags Gravity { get; set; } = (GravityFlags)(-1);
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : this(context, null)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Orientation Orientation { get; set; }

        /// <summary>Nothing is laid out, so the gravity is not kept.</summary>
        public virtual void SetGravity(GravityFlags gravity)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => Orientation == Orientation.Horizontal
            ? new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent)
            : new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }
        }
    }

    public enum LayoutRules
    {
        CenterHorizontal = 14,
        EndOf = 17,
        AlignEnd = 19,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    public partial class RelativeLayout : ViewGroup
    {
        public const int True = -1;

        public RelativeLayout(Context context) : this(context, null)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        public new partial class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> _rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
            }

            public void AddRule(LayoutRules verb) => _rules[verb] = True;

            public void AddRule(LayoutRules verb, int subject) => _rules[verb] = subject;
        }
    }

    public partial class ScrollView : FrameLayout
    {
        /// <summary>
        /// Children are added with no limit here; Android's ScrollView throws IllegalStateException
        /// when a second direct child is added.
        /// </summary>
        public ScrollView(Context context) : this(context, null)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs, defStyleAttr, 0)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
    }

    public partial class TableLayout : LinearLayout
    {
        public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Vertical;
        }
    }

    public partial class TableRow : LinearLayout
    {
        public TableRow(Context context) : this(context, null)
        {
        }

        public TableRow(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>Shows one child at a time: the others are gone.</summary>
    public partial class ViewAnimator : FrameLayout
    {
        int _displayedChild;

        public ViewAnimator(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual int DisplayedChild
        {
            get => _displayedChild;
            set
            {
                _displayedChild = value >= ChildCount ? 0 : value < 0 ? Math.Max(0, ChildCount - 1) : value;
                for (var i = 0; i < ChildCount; i++)
                    GetChildAt(i).Visibility = i == _displayedChild ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
        {
            base.AddView(child, index, @params);
            child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone;
            if (index >= 0 && index <= _displayedChild && ChildCount > 1)
                DisplayedChild = _displayedChild + 1;
        }

        public override void RemoveViewAt(int index)
        {
            base.RemoveViewAt(index);
            if (ChildCount > 0)
                DisplayedChild = Math.Min(_displayedChild, ChildCount - 1);
        }
    }
}
