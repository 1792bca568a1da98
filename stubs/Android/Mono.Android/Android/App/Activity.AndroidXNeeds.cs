// Stand-in members the AndroidX stand-in needs until the owning area lands them (see stubs/Android/README.md).
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Activity
    {
        public virtual LayoutInflater LayoutInflater => null;
        public virtual View FindViewById(int id) => null;
        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        public virtual void OnBackPressed() { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void StartActivityForResult(Intent intent, int requestCode) { }
        public void RequestPermissions(string[] permissions, int requestCode) { }
    }

    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        public Dialog(Context context) { }
        public Dialog(Context context, int themeResId) { }
        public Context Context => null;
        public event EventHandler CancelEvent;
        public virtual void SetContentView(View view) { }
        public virtual void SetContentView(int layoutResID) { }
        public virtual void SetCancelable(bool flag) { }
        public virtual void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) { }
        public virtual void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) { }
        public virtual void Show() { }
        public virtual void Hide() { }
        public virtual void Dismiss() { }
        public virtual void Cancel() { }
    }

    public partial class Notification : Java.Lang.Object
    {
        public const string ExtraTitle = "android.title";
        public const string ExtraText = "android.text";
        public string ChannelId { get; set; }
        public int Icon { get; set; }
        public int Priority { get; set; }
        public NotificationDefaults Defaults { get; set; }
        public int Color { get; set; }
        public Bitmap LargeIcon { get; set; }
        public NotificationFlags Flags { get; set; }
        public PendingIntent ContentIntent { get; set; }
        public RemoteViews ContentView { get; set; }
        public RemoteViews HeadsUpContentView { get; set; }
        public Action[] Actions { get; set; }
        public Bundle Extras { get; set; }

        public partial class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { }
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
    }

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16,
    }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        public static NotificationManager FromContext(Context context) => null;
        public bool AreNotificationsEnabled() => true;
    }
}
