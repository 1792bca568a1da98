// Stand-in for AndroidX.Core.App.ShareCompat (see stubs/Android/README.md): builds an ACTION_SEND intent and starts it.
using Android.Content;

namespace AndroidX.Core.App
{
    public partial class ShareCompat : Java.Lang.Object
    {
        ShareCompat()
        {
        }

        public partial class IntentBuilder : Java.Lang.Object
        {
            readonly Context _context;
            readonly List<string> _to = new List<string>();

            public IntentBuilder(Context launchingContext)
            {
                _context = launchingContext;
                Intent = new Intent(Intent.ActionSend);
            }

            public Intent Intent { get; }

            public IntentBuilder SetType(string mimeType)
            {
                Intent.SetType(mimeType);
                return this;
            }

            public IntentBuilder AddEmailTo(string address)
            {
                _to.Add(address);
                Intent.PutExtra(Intent.ExtraEmail, _to.ToArray());
                return this;
            }

            public IntentBuilder SetSubject(string subject)
            {
                Intent.PutExtra(Intent.ExtraSubject, subject);
                return this;
            }

            // The device's chooser takes the intent, as on Android.
            public void StartChooser() => _context.StartActivity(Intent.CreateChooser(Intent, null));
        }
    }
}
