/*
 * Receives Firebase push messages and token refreshes and turns messages into local notifications.
 * A message whose data values include the suspended proxy bid marker loads the vehicle image on
 * the main thread and posts a big-picture notification once loading ends. Any other message is
 * parsed as up-next data and is posted only if the up-next notification service approves, after
 * which a NotificationReceivedMessage is broadcast on the main thread. A refreshed token
 * re-registers for notifications only while a user is logged in.
 */
using System;
using Android.App;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Data.Messages;
using RenleMex.BuyerApp.Core.Services;
using RenleMex.BuyerApp.Droid.Activities.Startup;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using Firebase.Messaging;
using GalaSoft.MvvmLight.Messaging;

namespace RenleMex.BuyerApp.Droid.Notifications;

[Service(Exported = false)]
[IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
public class MessagingService : FirebaseMessagingService
{
    // Matched against the message's data values, not its keys.
    private const string SuspendedProxyBidNotificationKey = "SuspendedProxyBid";
    // Label of the notification's action button, which opens the same pending intent as tapping
    // the notification.
    private const string SuspendedProxyBidNotificationAction = "Review";

    // Because this is async void, an exception escaping it would be raised on the synchronization
    // context, so registration errors are caught and ignored here.
    public override async void OnNewToken(string token)
    {
        base.OnNewToken(token);

        if (DependencyLocator.Current.UserService.IsUserLoggedIn)
        {
            try
            {
                await DependencyLocator.Current.UserService.RegisterForNotificationsAsync(null);
            }
            catch (Exception)
            {
            }
        }
    }

    public override void OnMessageReceived(RemoteMessage message)
    {
        var userService = DependencyLocator.Current.UserService;


        if (message.Data != null)
        {

            // Proxy notification
            if (message.Data.Values.Contains(SuspendedProxyBidNotificationKey))
            {
                var notificationData = new ProxyNotificationData(message.Data);
                var imageTarget = new NotificationTarget();
                // Picasso's Into must be called on the main thread; the notification is sent from
                // the completion action whether or not the image loaded, with a null bitmap on
                // failure.
                BuyerApp.Current.InvokeOnMainThread(async () =>
                {
                    await imageTarget.LoadImage(notificationData.ImageUrl,
                        () => { SendNotification(notificationData, imageTarget.ImageBitmap); });
                });
                // Returning here keeps a proxy message from also being treated as an up-next
                // notification.
                return;
            }

            var upNextNotificationData = new UpNextNotificationData(message.Data);

            // Messages the service rejects post nothing and broadcast nothing.
            if (DependencyLocator.Current.UpNextNotificationService.ShouldDisplayNotification(upNextNotificationData))
            {
                SendNotification(upNextNotificationData);
                BuyerApp.Current.InvokeOnMainThread(() =>
                {
                    Messenger.Default.Send(new NotificationReceivedMessage());
                });
            }
        }
    }

    private void SendNotification(ProxyNotificationData notificationData, Android.Graphics.Bitmap? vehicleImage)
    {
        var intent = SplashActivity.NewSuspendedBidNotificationIntent(this, notificationData.RegistrationNumber);

        // Immutable is needed for pending intents on recent Android versions; a distinct request
        // code per notification keeps each pending intent's extras from being replaced by a later one.
        const PendingIntentFlags flags = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
        var pendingIntent = PendingIntent.GetActivity(this, Guid.NewGuid().GetHashCode(), intent, flags);

        var channelId = GetString(Resource.String.suspendedProxyBidNotificationChannelId);
        // The title is prefixed with a no-entry emoji, and the vehicle image, which may be null,
        // serves as both the large icon and the big picture; passing a null bitmap to BigLargeIcon
        // hides the large icon while the notification is expanded.
        var notificationBuilder = new NotificationCompat.Builder(this, channelId)
            .SetSmallIcon(Resource.Drawable.ic_notification)
            .SetContentTitle($"🚫 {notificationData.Title}")
            .SetContentText(notificationData.Body)
            .SetLargeIcon(vehicleImage)
            .SetAutoCancel(true)
            .SetPriority(NotificationCompat.PriorityMax)
            .SetDefaults((int)NotificationDefaults.All)
            .SetColor(ContextCompat.GetColor(this, Resource.Color.primary_dark))
            .SetContentIntent(pendingIntent)
            .AddAction(0, SuspendedProxyBidNotificationAction, pendingIntent)
            .SetStyle(new NotificationCompat.BigPictureStyle()
                .BigPicture(vehicleImage)
                .BigLargeIcon(default(Android.Graphics.Bitmap)));

        var notifcationId = Guid.NewGuid().ToString();
        var notificationManager = NotificationManager.FromContext(this);
        // A fresh GUID tag for each post, with id 0, keeps every notification separate, so a later
        // one never replaces an earlier one.
        notificationManager.Notify(notifcationId, 0, notificationBuilder.Build());
    }


    private void SendNotification(UpNextNotificationData notificationData)
    {
        var intent = SplashActivity.NewUpNextNotificationIntent(this);

        const PendingIntentFlags flags = PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable;
        // A fixed request code of 0 with UpdateCurrent means up-next notifications share one
        // pending intent, whose extras are refreshed by each new post when the intents match.
        var pendingIntent = PendingIntent.GetActivity(this, 0, intent, flags);

        var channelId = GetString(Resource.String.upNextNotificationChannelId);
        // CreateCustomView is called twice, so the collapsed and heads-up layouts each get their
        // own RemoteViews.
        var notificationBuilder = new NotificationCompat.Builder(this, channelId)
            .SetSmallIcon(Resource.Drawable.ic_notification)
            .SetContentTitle(notificationData.Title)
            .SetContentText(notificationData.Body)
            .SetAutoCancel(true)
            .SetStyle(new NotificationCompat.DecoratedCustomViewStyle())
            .SetPriority(NotificationCompat.PriorityMax)
            .SetDefaults((int)NotificationDefaults.All)
            .SetColor(ContextCompat.GetColor(this, Resource.Color.primary_dark))
            .SetContentIntent(pendingIntent)
            .SetCustomContentView(CreateCustomView(notificationData))
            .SetCustomHeadsUpContentView(CreateCustomView(notificationData));


        var notifcationId = Guid.NewGuid().ToString();
        var notificationManager = NotificationManager.FromContext(this);
        notificationManager.Notify(notifcationId, 0, notificationBuilder.Build());
    }

    private Android.Widget.RemoteViews CreateCustomView(UpNextNotificationData notificationData)
    {
        // Fills the up-next layout's header and message views with the title and body.
        var remoteViews = new Android.Widget.RemoteViews(PackageName, Resource.Layout.view_upnext_notification);

        remoteViews.SetTextViewText(Resource.Id.headerTextView, notificationData.Title);
        remoteViews.SetTextViewText(Resource.Id.messageTextView, notificationData.Body);

        return remoteViews;
    }
}
