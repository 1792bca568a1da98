// Stand-in for Android.App.Activity and Application (see stubs/Android/README.md).
using Android.Content;
using Android.Runtime;

namespace Android.App
{
    public partial class Activity : ContextWrapper
    {
        public Activity()
        {
        }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class Application : ContextWrapper
    {
        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
