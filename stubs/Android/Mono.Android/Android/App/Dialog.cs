// Stand-in for Android.App.Dialog: a layer over the activity that the stand-in device lists while it shows (see stubs/Android/README.md).
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool _created;
        bool _hidden;
        IDialogInterfaceOnDismissListener _dismissListener;
        IDialogInterfaceOnCancelListener _cancelListener;
        IDialogInterfaceOnKeyListener _keyListener;
        ContentWindow _window;

        public Dialog(Context context) : this(context, 0)
        {
        }

        public Dialog(Context context, int themeResId)
        {
            Context = context;
        }

        public Context Context { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        /// <summary>The title set on the dialog, as the host reads it.</summary>
        public string Title { get; private set; }

        /// <summary>The dialog's window; its DecorView holds the content view.</summary>
        public Window Window => ContentWindow;

        ContentWindow ContentWindow => _window ??= new ContentWindow(Context);

        public virtual void SetContentView(View view) => ContentWindow.SetContentView(view, null);

        public T FindViewById<T>(int id) where T : View => ContentWindow.DecorView.FindViewById<T>(id);

        public void SetOnKeyListener(IDialogInterfaceOnKeyListener onKeyListener) => _keyListener = onKeyListener;

        public event EventHandler ShowEvent;

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => _dismissListener = listener;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => _cancelListener = listener;

        public void Create()
        {
            if (_created)
                return;
            _created = true;
            OnCreate(null);
        }

        public virtual void Show()
        {
            if (IsShowing)
                return;
            IsShowing = true;
            Device.ShownDialogs.Add(this);
            if (_hidden)
            {
                _hidden = false;
                ContentWindow.DecorView.Visibility = ViewStates.Visible;
                return;
            }
            Create();
            ContentWindow.Attach(true);
            OnStart();
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Hides the dialog without dismissing it; Show brings it back.</summary>
        public virtual void Hide()
        {
            if (!IsShowing)
                return;
            IsShowing = false;
            _hidden = true;
            Device.ShownDialogs.Remove(this);
            ContentWindow.DecorView.Visibility = ViewStates.Gone;
        }

        public virtual void Dismiss()
        {
            if (!IsShowing && !_hidden)
                return;
            IsShowing = false;
            _hidden = false;
            Device.ShownDialogs.Remove(this);
            ContentWindow.Attach(false);
            OnStop();
            // As on a device, the dismiss listeners hear of it from the main queue, after what dismissed it.
            new Handler(Looper.MainLooper).Post(() =>
            {
                DismissEvent?.Invoke(this, EventArgs.Empty);
                _dismissListener?.OnDismiss(this);
            });
        }

        public virtual void Cancel()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                CancelEvent?.Invoke(this, EventArgs.Empty);
                _cancelListener?.OnCancel(this);
            });
            Dismiss();
        }

        /// <summary>The back key pressed and released: the key listener may take it, else OnBackPressed.</summary>
        internal void DispatchBack()
        {
            if (_keyListener != null)
            {
                var down = _keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Down));
                var up = _keyListener.OnKey(this, Keycode.Back, new KeyEvent(KeyEventActions.Up));
                if (down || up)
                    return;
            }
            OnBackPressed();
        }

        /// <summary>The back key: cancels the dialog if it is cancelable.</summary>
        public virtual void OnBackPressed()
        {
            if (Cancelable)
                Cancel();
        }
    }
}
