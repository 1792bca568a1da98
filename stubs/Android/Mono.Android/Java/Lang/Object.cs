// Stand-in for Java.Lang.Object of Android for .NET (see stubs/Android/README.md).
using Android.Runtime;
using Java.Interop;

namespace Java.Lang
{
    /// <summary>
    /// Every instance gets a handle that maps back to it; a wrapper made from a handle takes
    /// that handle over.
    /// </summary>
    [Register("java/lang/Object", DoNotGenerateAcw = true)]
    public partial class Object : IJavaObject, IJavaPeerable
    {
        static readonly JniPeerMembers _members = new XAPeerMembers("java/lang/Object", typeof(Object));

        public Object()
        {
            Handle = JniHandles.NewPeer(this);
        }

        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
            SetHandle(handle, transfer);
        }

        public IntPtr Handle { get; protected set; }

        public JniObjectReference PeerReference => new JniObjectReference(Handle);

        public virtual JniPeerMembers JniPeerMembers => _members;

        protected virtual IntPtr ThresholdClass => _members.JniPeerType.PeerReference.Handle;

        protected virtual Type ThresholdType => _members.ManagedPeerType;

        protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
        {
            Handle = value == IntPtr.Zero ? JniHandles.NewPeer(this) : JniHandles.SetPeer(value, this);
        }

        public virtual bool Equals(Object obj) => ReferenceEquals(this, obj);

        public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject
        {
            var value = JniHandles.Get(handle);
            if (value == null || value is T)
                return (T)value;
            if (value is string text && typeof(T).IsAssignableFrom(typeof(String)))
                return (T)(object)new String(text);
            throw new InvalidCastException($"Unable to convert instance of type '{value.GetType().FullName}' to type '{typeof(T).FullName}'.");
        }

        public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => GetObject<T>(handle, transfer);

        // As in Android for .NET: a string passes where a Java object is taken (ActivityResultLauncher.Launch(permission)).
        public static implicit operator Object(string value) => value == null ? null : new String(value);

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
