// Stand-in for Android.App.Service (see stubs/Android/README.md).

namespace Android.App
{
    public abstract partial class Service : Android.Content.ContextWrapper
    {
        protected Service()
        {
        }

        public virtual void OnCreate()
        {
        }
    }
}
