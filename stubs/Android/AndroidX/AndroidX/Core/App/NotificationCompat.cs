// Stand-in for AndroidX.Core.App.NotificationCompat and NotificationManagerCompat (see stubs/Android/README.md): the builder fills a framework Notification.
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace AndroidX.Core.App
{
    public static partial class NotificationCompat
    {
        public const int PriorityMax = 2;

        public partial class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly string _channelId;
            string _title, _text;
            bool _autoCancel;
            PendingIntent _contentIntent;

            public Builder(Context context, string channelId)
            {
                _context = context;
                _channelId = channelId;
            }

            /// <summary>
            /// The builder in this stub drops the small and large icons, priority, defaults, color,
            /// actions, style and custom views, unlike the library's. Build carries only the
            /// channel, title, text, auto-cancel flag and content intent.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title) => Set(() => _title = title);

            public Builder SetContentText(string text) => Set(() => _text = text);

            public Builder SetLargeIcon(Bitmap icon) => this;

            public Builder SetAutoCancel(bool autoCancel) => Set(() => _autoCancel = autoCancel);

            public Builder SetPriority(int pri) => this;

            public Builder SetDefaults(int defaults) => this;

            public Builder SetColor(int argb) => this;

            public Builder SetContentIntent(PendingIntent intent) => Set(() => _contentIntent = intent);

            public Builder AddAction(int icon, string title, PendingIntent intent) => this;

            public Builder SetStyle(Style style) => this;

            public Builder SetCustomContentView(RemoteViews contentView) => this;

            public Builder SetCustomHeadsUpContentView(RemoteViews contentView) => this;

            public Notification Build()
            {
                var extras = new Bundle();
                extras.PutString(Notification.ExtraTitle, _title);
                extras.PutString(Notification.ExtraText, _text);
                return new Notification
                {
                    ChannelId = _channelId,
                    Flags = _autoCancel ? NotificationFlags.AutoCancel : 0,
                    ContentIntent = _contentIntent,
                    Extras = extras,
                };
            }

            Builder Set(Action set)
            {
                set();
                return this;
            }
        }

        public abstract partial class Style : Java.Lang.Object
        {
        }

        public partial class BigPictureStyle : Style
        {
            public BigPictureStyle BigPicture(Bitmap b) => this;

            public BigPictureStyle BigLargeIcon(Bitmap b) => this;
        }

        public partial class DecoratedCustomViewStyle : Style
        {
        }
    }

    public sealed partial class NotificationManagerCompat : Java.Lang.Object
    {
        readonly Context _context;

        NotificationManagerCompat(Context context)
        {
            _context = context;
        }

        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat(context);

        public bool AreNotificationsEnabled() => NotificationManager.FromContext(_context).AreNotificationsEnabled();
    }
}
