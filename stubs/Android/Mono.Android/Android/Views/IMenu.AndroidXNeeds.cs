// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Java.Lang;

namespace Android.Views
{
    public partial interface IMenu : IJavaObject
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
    }

    public partial interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        ICharSequence TitleFormatted { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsChecked { get; }
        View ActionView { get; }
        IMenuItem SetChecked(bool @checked);
    }

    public partial class MenuBuilder : Java.Lang.Object, IMenu
    {
        public MenuBuilder(Context context) { }
        public event EventHandler Changed;
        public int Size() => 0;
        public IMenuItem GetItem(int index) => null;
        public IMenuItem FindItem(int id) => null;
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public virtual void Inflate(int menuRes, IMenu menu) { }
    }
}
