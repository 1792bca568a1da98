// Stand-in for Java.Lang.Object of Android for .NET (see stubs/Android/README.md).
using Android.Runtime;

namespace Java.Lang
{
    public partial class Object : IJavaObject
    {
        public Object()
        {
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        public IntPtr Handle { get; protected set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
