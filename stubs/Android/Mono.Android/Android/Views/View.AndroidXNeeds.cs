// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.Views
{
    public partial class View
    {
        static int _nextGeneratedId;

        public virtual void ScrollTo(int x, int y) { }

        public static int GenerateViewId() => Interlocked.Increment(ref _nextGeneratedId);
    }
}
