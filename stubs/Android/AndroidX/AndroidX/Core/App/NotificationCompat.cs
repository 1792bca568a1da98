// Stand-in for AndroidX.Core.App.NotificationCompat and NotificationManagerCompat (see stubs/Android/README.md): the builder fills a framework Notification.
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;

namespace AndroidX.Core.App
{
    public partial class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityMin = -2;
        public const int PriorityLow = -1;
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;
        public const int PriorityMax = 2;

        public partial class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly string _channelId;
            readonly List<Notification.Action> _actions = new List<Notification.Action>();
            int _smallIcon, _priority, _defaults, _color;
            string _title, _text;
            Bitmap _largeIcon;
            bool _autoCancel;
            PendingIntent _contentIntent;
            Style _style;
            RemoteViews _contentView, _headsUpContentView;

            public Builder(Context context, string channelId)
            {
                _context = context;
                _channelId = channelId;
            }

            public Builder SetSmallIcon(int icon) => Set(() => _smallIcon = icon);

            public Builder SetContentTitle(string title) => Set(() => _title = title);

            public Builder SetContentText(string text) => Set(() => _text = text);

            public Builder SetLargeIcon(Bitmap icon) => Set(() => _largeIcon = icon);

            public Builder SetAutoCancel(bool autoCancel) => Set(() => _autoCancel = autoCancel);

            public Builder SetPriority(int pri) => Set(() => _priority = pri);

            public Builder SetDefaults(int defaults) => Set(() => _defaults = defaults);

            public Builder SetColor(int argb) => Set(() => _color = argb);

            public Builder SetContentIntent(PendingIntent intent) => Set(() => _contentIntent = intent);

            public Builder AddAction(int icon, string title, PendingIntent intent) => Set(() => _actions.Add(new Notification.Action(icon, title, intent)));

            public Builder SetStyle(Style style) => Set(() => _style = style);

            public Builder SetCustomContentView(RemoteViews contentView) => Set(() => _contentView = contentView);

            public Builder SetCustomHeadsUpContentView(RemoteViews contentView) => Set(() => _headsUpContentView = contentView);

            public Notification Build()
            {
                var extras = new Bundle();
                extras.PutString(Notification.ExtraTitle, _title);
                extras.PutString(Notification.ExtraText, _text);
                return new Notification
                {
                    ChannelId = _channelId,
                    Icon = _smallIcon,
                    Priority = _priority,
                    Defaults = (NotificationDefaults)_defaults,
                    Color = _color,
                    LargeIcon = _largeIcon ?? (_style as BigPictureStyle)?.Picture,
                    Flags = _autoCancel ? NotificationFlags.AutoCancel : 0,
                    ContentIntent = _contentIntent,
                    ContentView = _contentView,
                    HeadsUpContentView = _headsUpContentView,
                    Actions = _actions.ToArray(),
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
            internal Bitmap Picture, LargeIcon;

            public BigPictureStyle BigPicture(Bitmap b)
            {
                Picture = b;
                return this;
            }

            public BigPictureStyle BigLargeIcon(Bitmap b)
            {
                LargeIcon = b;
                return this;
            }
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
