// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
    public partial class View
    {
        public virtual int Id { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Selected { get; set; }
        public IViewParent Parent { get; internal set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;
        public View FindViewById(int id) => null;
        public T FindViewById<T>(int id) where T : View => null;
        public virtual void SetBackgroundColor(Color color) { }
        public virtual void RequestLayout() { }
        public virtual void ScrollTo(int x, int y) { }
        public static int GenerateViewId() => 0;
    }

    public partial interface IViewParent : IJavaObject
    {
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public abstract partial class ViewGroup : IViewParent
    {
        public virtual int ChildCount => 0;
        public virtual View GetChildAt(int index) => null;
        public virtual void AddView(View child) { }
        public virtual void AddView(View child, int index) { }
        public virtual void RemoveView(View view) { }
        public virtual void RemoveAllViews() { }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public abstract partial class LayoutInflater : Java.Lang.Object
    {
        public static LayoutInflater From(Context context) => null;
        public virtual View Inflate(int resource, ViewGroup root) => null;
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public virtual void Inflate(int menuRes, IMenu menu) { }
    }

    public partial interface IMenu : IJavaObject
    {
        IMenuItem Add(Java.Lang.ICharSequence title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, Java.Lang.ICharSequence title);
        void Clear();
        void Close();
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        bool HasVisibleItems();
        void RemoveItem(int id);
        int Size();
    }

    public partial interface IMenuItem : IJavaObject
    {
        int GroupId { get; }
        int ItemId { get; }
        int Order { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        Android.Graphics.Drawables.Drawable Icon { get; }
        View ActionView { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsCheckable { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetTitle(int title);
        IMenuItem SetIcon(Android.Graphics.Drawables.Drawable icon);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetActionView(View view);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
    }
}
