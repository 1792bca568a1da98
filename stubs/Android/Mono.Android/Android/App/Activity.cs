// Stand-in for Android.App.Activity and Application: lifecycles run by the stand-in device's task stack (see stubs/Android/README.md).
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial class Activity : ContextWrapper
    {
        internal const int Destroyed = 0, Created = 1, Started = 2, Resumed = 3;

        int _state = -1;
        bool _stopped;
        ContentWindow _window;

        public Activity()
        {
        }

        public virtual Intent Intent { get; set; }

        public virtual string Title { get; set; }

        public bool IsFinishing { get; internal set; }

        public bool IsDestroyed { get; private set; }

        /// <summary>The activity's window; its DecorView holds the content view.</summary>
        public Window Window => ContentWindow;

        ContentWindow ContentWindow => _window ??= new ContentWindow(this);

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual void SetContentView(int layoutResID) => ContentWindow.SetContentView(layoutResID);

        public virtual View FindViewById(int id) => ContentWindow.DecorView.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => ContentWindow.DecorView.FindViewById<T>(id);

        internal Activity Caller { get; set; }

        internal int RequestCode { get; set; } = -1;

        internal Result ResultCode { get; private set; } = Result.Canceled;

        internal Intent ResultData { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnRestart()
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPostResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        /// <summary>The back key; by default finishes the activity.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Device.Finish(this);
        }

        public void SetResult(Result resultCode) => SetResult(resultCode, null);

        public void SetResult(Result resultCode, Intent data)
        {
            ResultCode = resultCode;
            ResultData = data;
        }

        public override void StartActivity(Intent intent) => StartActivityForResult(intent, -1);

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(this, intent, this, requestCode);

        /// <summary>Every permission is granted: the result is posted with each one granted.</summary>
        public void RequestPermissions(string[] permissions, int requestCode) =>
            new Handler(Looper.MainLooper).Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));

        public void RunOnUiThread(Action action)
        {
            if (Looper.MainLooper.IsCurrentThread)
                action();
            else
                new Handler(Looper.MainLooper).Post(action);
        }

        /// <summary>
        /// This is ignored here; on Android a dialog-themed activity set this way finishes when the
        /// user touches outside its window.
        /// </summary>
        public void SetFinishOnTouchOutside(bool finish)
        {
        }

        /// <summary>No animation runs on the stand-in; transitions are ignored.</summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }

        /// <summary>
        /// This is ignored like OverridePendingTransition, while Android would use these animations
        /// for the transition.
        /// </summary>
        public virtual void OverrideActivityTransition(OverrideTransition overrideType, int enterAnim, int exitAnim)
        {
        }

        internal int State => _state;

        internal void Pause()
        {
            if (_state == Resumed)
                MoveTo(Started);
        }

        internal void PerformCreate()
        {
            // Android passes the Bundle saved by OnSaveInstanceState when it recreates an
            // activity; here savedInstanceState is always null.
            OnCreate(null);
            _state = Created;
        }

        internal void NewIntent(Intent intent) => OnNewIntent(intent);

        internal void DeliverResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        /// <summary>Runs the lifecycle callbacks from the current state to the target one.</summary>
        internal void MoveTo(int target)
        {
            while (_state != target && _state > Destroyed)
            {
                switch (_state)
                {
                    case Created when target > Created:
                        if (_stopped)
                            OnRestart();
                        OnStart();
                        _state = Started;
                        break;
                    case Started when target > Started:
                        OnResume();
                        OnPostResume();
                        _state = Resumed;
                        ContentWindow.Attach(true);
                        break;
                    case Resumed:
                        OnPause();
                        _state = Started;
                        break;
                    case Started:
                        OnStop();
                        _stopped = true;
                        _state = Created;
                        // As from API 28: the state is saved after the stop of an activity that is not finishing.
                        if (!IsFinishing)
                            OnSaveInstanceState(new Bundle());
                        break;
                    default:
                        ContentWindow.Attach(false);
                        Device.RemoveDialogsOf(this);
                        OnDestroy();
                        IsDestroyed = true;
                        _state = Destroyed;
                        break;
                }
            }
        }
    }

    public partial class Application : ContextWrapper
    {
        public Application()
        {
        }

        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>The application context: the app's Application once the host started it.</summary>
        public static Android.Content.Context Context => Device.Application;

        public virtual void OnCreate()
        {
        }
    }

    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }

    public enum OverrideTransition
    {
        Open = 0,
        Close = 1,
    }
}
