// Stand-in for Android for .NET's Android.Runtime interop types (see stubs/Android/README.md).
namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
        TransferLocalRef = 1,
    }

    public partial interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}
