// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.Lang;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        IMenuItem Add(ICharSequence title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, ICharSequence title);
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
        ICharSequence TitleFormatted { get; }
        Drawable Icon { get; }
        View ActionView { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsCheckable { get; }
        bool IsChecked { get; }
        IMenuItem SetTitle(ICharSequence title);
        IMenuItem SetTitle(int title);
        IMenuItem SetIcon(Drawable icon);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetActionView(View view);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public virtual void Inflate(int menuRes, IMenu menu) { }
    }
}
