// Stand-in for Firebase Cloud Messaging: a token made once per install, and pushes the host delivers to the app's messaging service.
using System.Security.Cryptography;
using System.Reflection;
using Android.App;
using Android.Content.Res;

namespace Firebase.Messaging
{
    public sealed partial class FirebaseMessaging : Java.Lang.Object
    {
        private static readonly string Token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(48)).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        private FirebaseMessaging()
        {
        }

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        public Android.Gms.Tasks.Task GetToken() => new Android.Gms.Tasks.Task(new Java.Lang.String(Token));
    }

    public partial class FirebaseMessagingService : Android.App.Service
    {
        private static FirebaseMessagingService _service;

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }

        public virtual void OnNewToken(string token)
        {
        }

        /// <summary>
        /// The host's push: the app's messaging service (the service of the app's manifest that
        /// filters MESSAGING_EVENT, created once) receives a message with this data on a worker
        /// thread, as Firebase delivers it.
        /// </summary>
        public static Task DeliverMessage(IDictionary<string, string> data)
        {
            if (_service == null)
            {
                var type = Resources.AppAssembly.GetTypes().Single(t => t.IsSubclassOf(typeof(FirebaseMessagingService))
                    && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
                _service = (FirebaseMessagingService)Activator.CreateInstance(type);
                _service.OnCreate();
            }

            var message = new RemoteMessage(new Dictionary<string, string>(data));
            return Task.Run(() => _service.OnMessageReceived(message));
        }
    }

    public sealed partial class RemoteMessage : Java.Lang.Object
    {
        internal RemoteMessage(IDictionary<string, string> data)
        {
            Data = data;
        }

        public IDictionary<string, string> Data { get; }
    }
}
