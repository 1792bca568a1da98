// Stand-in for Android.App notifications: channels, notifications and the manager that keeps
// what is posted, for the host to read and tap (see stubs/Android/README.md).
using Android.Content;
using Android.OS;

namespace Android.App
{
    public partial class Notification : Java.Lang.Object
    {
        internal const string ExtraTitle = "android.title";
        internal const string ExtraText = "android.text";

        public string ChannelId { get; set; }

        public Bundle Extras { get; set; } = new Bundle();

        public PendingIntent ContentIntent { get; set; }

        public NotificationFlags Flags { get; set; }

        /// <summary>The title and text, as the host reads them.</summary>
        public override string ToString() => $"{Extras.GetString(ExtraTitle)}: {Extras.GetString(ExtraText)}";
    }

    [Flags]
    public enum NotificationFlags
    {
        AutoCancel = 16,
    }

    public enum NotificationDefaults
    {
        All = -1,
    }

    public enum NotificationImportance
    {
        None = 0,
        Max = 5,
    }

    public sealed partial class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; set; }

        public NotificationImportance Importance { get; set; }
    }

    public partial class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();

        internal static NotificationManager Instance { get; } = new NotificationManager();

        NotificationManager()
        {
        }

        public static NotificationManager FromContext(Context context) => Instance;

        /// <summary>Creating a channel that exists keeps the existing one, as on a device.</summary>
        public void CreateNotificationChannel(NotificationChannel channel) => _channels.TryAdd(channel.Id, channel);

        public NotificationChannel GetNotificationChannel(string channelId) => _channels.TryGetValue(channelId, out var channel) ? channel : null;

        public bool AreNotificationsEnabled() => true;

        /// <summary>Posts the notification (from any thread), replacing one with the same tag and id.</summary>
        public void Notify(string tag, int id, Notification notification)
        {
            lock (Device.PostedNotifications)
            {
                Cancel(tag, id);
                Device.PostedNotifications.Add((tag, id, notification));
            }
        }

        public void Cancel(string tag, int id)
        {
            lock (Device.PostedNotifications)
                Device.PostedNotifications.RemoveAll(n => n.Tag == tag && n.Id == id);
        }
    }

    public sealed partial class PendingIntent : Java.Lang.Object
    {
        readonly Context _context;
        readonly Intent _intent;

        PendingIntent(Context context, Intent intent)
        {
            _context = context;
            _intent = intent;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(context, new Intent(intent));

        /// <summary>Starts the intent, in a new task as from outside the app.</summary>
        public void Send() => (_context.ApplicationContext ?? _context).StartActivity(new Intent(_intent).AddFlags(ActivityFlags.NewTask));
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 0x4000000,
        UpdateCurrent = 0x8000000,
    }
}
