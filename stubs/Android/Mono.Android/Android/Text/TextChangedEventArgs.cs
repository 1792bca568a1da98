// Stand-in for Android.Text's text-change event arguments (see stubs/Android/README.md).
namespace Android.Text
{
    public partial class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs()
        {
        }
    }
}
