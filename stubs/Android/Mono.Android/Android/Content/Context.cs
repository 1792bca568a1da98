// Stand-in for Android.Content.Context and ContextWrapper (see stubs/Android/README.md).
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public const string ClipboardService = "clipboard";
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        static readonly Resources.Theme AppTheme = new Resources.Theme();

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual Resources Resources => Resources.App;

        /// <summary>
        /// Every context shares this one theme object, where on Android each activity gets a theme
        /// of its own.
        /// </summary>
        public virtual Resources.Theme Theme => AppTheme;

        /// <summary>The app's package: its assembly's name in lower case.</summary>
        public virtual string PackageName => Resources.AppAssembly?.GetName().Name.ToLowerInvariant();

        public virtual PackageManager PackageManager => PackageManager.Instance;

        public virtual Context ApplicationContext => Application.Context;

        public virtual Looper MainLooper => Looper.MainLooper;

        public virtual void StartActivity(Intent intent) => Device.StartActivity(this, intent, null, -1);

        public virtual Java.Lang.Object GetSystemService(string name) => Device.GetSystemService(this, name);

        /// <summary>Every permission is granted on the stand-in device.</summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;

        public string GetString(int resId) => Resources.GetString(resId);

        public ColorStateList GetColorStateList(int id) => Resources.GetColorStateList(id, Theme);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id, Theme);
    }

    public partial class ContextWrapper : Context
    {
        public ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
