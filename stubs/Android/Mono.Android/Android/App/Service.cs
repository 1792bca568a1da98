// Stand-in for Android.App.Service (see stubs/Android/README.md).
using Android.Runtime;

namespace Android.App
{
    public abstract partial class Service : Android.Content.ContextWrapper
    {
        protected Service()
        {
        }

        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Application Application => Device.Application;

        public virtual void OnCreate()
        {
        }

        public virtual void OnDestroy()
        {
        }
    }
}
