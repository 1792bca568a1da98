// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
namespace Android.App
{
    public partial class Dialog
    {
        public virtual void Hide() { }
    }
}
