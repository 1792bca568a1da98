// Stand-in for AndroidX.Activity.Result: ActivityResult, ActivityResultLauncher and IActivityResultCallback (see stubs/Android/README.md).
using Android.App;
using Android.Content;
using Android.Runtime;
using AndroidX.Activity.Result.Contract;

namespace AndroidX.Activity.Result
{
    public sealed partial class ActivityResult : Java.Lang.Object
    {
        public ActivityResult(int resultCode, Intent data)
        {
            ResultCode = resultCode;
            Data = data;
        }

        public int ResultCode { get; }

        public Intent Data { get; }
    }

    public partial interface IActivityResultCallback : IJavaObject
    {
        void OnActivityResult(Java.Lang.Object result);
    }

    // Launch starts the contract's intent from the activity of the moment; its result reaches the callback.
    public partial class ActivityResultLauncher : Java.Lang.Object
    {
        readonly Func<ComponentActivity> _activity;
        readonly ActivityResultContract _contract;
        readonly IActivityResultCallback _callback;

        internal ActivityResultLauncher(Func<ComponentActivity> activity, ActivityResultContract contract, IActivityResultCallback callback)
        {
            _activity = activity;
            _contract = contract;
            _callback = callback;
        }

        public void Launch(Java.Lang.Object input) => _activity().Launch(_contract, _callback, input);
    }
}
