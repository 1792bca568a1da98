// Stand-in for AndroidX.Activity.Result.Contract: ActivityResultContract and ActivityResultContracts (see stubs/Android/README.md).
using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.Content;

namespace AndroidX.Activity.Result.Contract
{
    public abstract partial class ActivityResultContract : Java.Lang.Object
    {
        public abstract Intent CreateIntent(Context context, Java.Lang.Object input);

        public abstract Java.Lang.Object ParseResult(int resultCode, Intent intent);

        public virtual SynchronousResult GetSynchronousResult(Context context, Java.Lang.Object input) => null;

        public sealed partial class SynchronousResult : Java.Lang.Object
        {
            public SynchronousResult(Java.Lang.Object value)
            {
                Value = value;
            }

            public Java.Lang.Object Value { get; }
        }
    }

    public static partial class ActivityResultContracts
    {
        public sealed partial class StartActivityForResult : ActivityResultContract
        {
            public override Intent CreateIntent(Context context, Java.Lang.Object input) => (Intent)input;

            public override Java.Lang.Object ParseResult(int resultCode, Intent intent) => new ActivityResult(resultCode, intent);
        }

        public sealed partial class RequestPermission : ActivityResultContract
        {
            const string ActionRequestPermissions = "androidx.activity.result.contract.action.REQUEST_PERMISSIONS";

            public override Intent CreateIntent(Context context, Java.Lang.Object input)
                => new Intent(ActionRequestPermissions).PutExtra("androidx.activity.result.contract.extra.PERMISSIONS", new[] { input.ToString() });

            /// <summary>
            /// Only the result code decides the grant in this stub; AndroidX reads the grant
            /// results carried in the intent, and gives false without them.
            /// </summary>
            public override Java.Lang.Object ParseResult(int resultCode, Intent intent) => new Java.Lang.Boolean(resultCode == (int)Android.App.Result.Ok);

            public override SynchronousResult GetSynchronousResult(Context context, Java.Lang.Object input)
                => ContextCompat.CheckSelfPermission(context, input.ToString()) == Permission.Granted ? new SynchronousResult(new Java.Lang.Boolean(true)) : null;
        }
    }
}
