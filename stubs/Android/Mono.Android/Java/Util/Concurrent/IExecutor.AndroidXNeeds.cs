// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Runtime;
using Java.Lang;

namespace Java.Util.Concurrent
{
    public partial interface IExecutor : IJavaObject
    {
        void Execute(IRunnable command);
    }
}
