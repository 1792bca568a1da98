// Stand-in for Android.Views.ViewGroup: the children of a view tree node (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public abstract partial class ViewGroup : IViewParent
    {
        readonly List<View> _children = new List<View>();

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        internal IReadOnlyList<View> Children => _children;

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public int IndexOfChild(View child) => _children.IndexOf(child);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index) => AddView(child, index, child.LayoutParameters ?? GenerateDefaultLayoutParams());

        public virtual void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        /// <summary>Puts the child into this group (a view has one parent at a time) and attaches it when the group is attached.</summary>
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            child.LayoutParameters = @params;
            // An index past the end appends the child; Android's addView throws
            // IndexOutOfBoundsException for it.
            _children.Insert(index < 0 || index > _children.Count ? _children.Count : index, child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.DispatchAttachedToWindow(true);
        }

        public virtual void RemoveView(View view)
        {
            var index = _children.IndexOf(view);
            if (index >= 0)
                RemoveViewAt(index);
        }

        public virtual void RemoveViewAt(int index)
        {
            var child = _children[index];
            if (child.IsFocused)
                child.ClearFocus();
            _children.RemoveAt(index);
            child.Parent = null;
            child.DispatchAttachedToWindow(false);
        }

        public virtual void RemoveAllViews()
        {
            for (var i = _children.Count - 1; i >= 0; i--)
                RemoveViewAt(i);
        }

        public virtual void BringChildToFront(View child)
        {
            if (_children.Remove(child))
                _children.Add(child);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
                return this;
            foreach (var child in _children)
                if (child.FindViewTraversal(id) is View found)
                    return found;
            return null;
        }

        public override View FindFocus()
        {
            if (IsFocused)
                return this;
            foreach (var child in _children)
                if (child.FindFocus() is View found)
                    return found;
            return null;
        }

        public override void ClearFocus()
        {
            base.ClearFocus();
            FindFocus()?.ClearFocus();
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public virtual LayoutParams GenerateLayoutParams(IAttributeSet attrs) => new LayoutParams(Context, attrs);

        /// <summary>A touch goes to the group's own handlers unless it intercepts it; there is no hit-testing of children.</summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        /// <summary>
        /// Only passes the request up; Android's ViewGroup also records it so that its own dispatch
        /// stops calling OnInterceptTouchEvent.
        /// </summary>
        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => (Parent as ViewGroup)?.RequestDisallowInterceptTouchEvent(disallowIntercept);

        protected virtual void DispatchDraw(Canvas canvas)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            /// <summary>The android:layout_width and layout_height of a layout element.</summary>
            public LayoutParams(Context c, IAttributeSet attrs) : this(Size(c, attrs, "layout_width"), Size(c, attrs, "layout_height"))
            {
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            /// <summary>
            /// A missing layout_width or layout_height gives WrapContent here; Android's
            /// LayoutParams throws for a missing width or height.
            /// </summary>
            internal static int Size(Context c, IAttributeSet attrs, string name, int defaultValue = WrapContent) =>
                XmlAttributeSet.Dimension(c.Resources, attrs?.GetAttributeValue(XmlAttributeSet.AndroidNamespace, name), defaultValue);

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(Context c, IAttributeSet attrs) : base(c, attrs)
            {
                var margin = Size(c, attrs, "layout_margin", 0);
                int horizontal = Size(c, attrs, "layout_marginHorizontal", margin), vertical = Size(c, attrs, "layout_marginVertical", margin);
                // Each side's own attribute wins over layout_marginHorizontal or
                // layout_marginVertical, which win over layout_margin; in Android, layout_margin
                // when present sets all four sides and the others are ignored, and start and end
                // follow the layout direction instead of always being left and right.
                SetMargins(
                    Size(c, attrs, "layout_marginStart", Size(c, attrs, "layout_marginLeft", horizontal)),
                    Size(c, attrs, "layout_marginTop", vertical),
                    Size(c, attrs, "layout_marginEnd", Size(c, attrs, "layout_marginRight", horizontal)),
                    Size(c, attrs, "layout_marginBottom", vertical));
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams margins)
                    SetMargins(margins.LeftMargin, margins.TopMargin, margins.RightMargin, margins.BottomMargin);
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public int MarginStart
            {
                get => LeftMargin;
                set => LeftMargin = value;
            }

            public int MarginEnd
            {
                get => RightMargin;
                set => RightMargin = value;
            }

            public void SetMargins(int left, int top, int right, int bottom) =>
                (LeftMargin, TopMargin, RightMargin, BottomMargin) = (left, top, right, bottom);
        }
    }

    public partial interface IViewParent : IJavaObject
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }
}
