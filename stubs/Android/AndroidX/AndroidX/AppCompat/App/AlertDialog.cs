// Stand-in for AndroidX.AppCompat.App.AlertDialog and its Builder (see stubs/Android/README.md): title, message, custom view and buttons are real views in the dialog.
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.AppCompat.App
{
    public partial class AlertDialog : AppCompatDialog
    {
        // The framework's ids of an alert dialog's parts (android.R.id.title, message, button1..3).
        internal const int TitleId = 0x01020016, MessageId = 0x0102000b, PositiveId = 0x01020019, NegativeId = 0x0102001a, NeutralId = 0x0102001b;

        readonly LinearLayout _layout;
        readonly TextView _title, _message;

        protected AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
            _layout = new LinearLayout(context) { Orientation = Orientation.Vertical };
            _title = new TextView(context) { Id = TitleId, Visibility = ViewStates.Gone };
            _message = new TextView(context) { Id = MessageId, Visibility = ViewStates.Gone };
            _layout.AddView(_title);
            _layout.AddView(_message);
            base.SetContentView(_layout);
        }

        public override void SetTitle(string title)
        {
            base.SetTitle(title);
            _title.Text = title;
            _title.Visibility = string.IsNullOrEmpty(title) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetMessage(string message)
        {
            _message.Text = message;
            _message.Visibility = string.IsNullOrEmpty(message) ? ViewStates.Gone : ViewStates.Visible;
        }

        public void SetView(Android.Views.View view)
        {
            if (view != null)
                _layout.AddView(view, 2);
        }

        internal void SetButton(int whichButton, string text, IDialogInterfaceOnClickListener listener)
        {
            var button = new Button(Context) { Id = whichButton == (int)DialogButtonType.Positive ? PositiveId : whichButton == (int)DialogButtonType.Negative ? NegativeId : NeutralId, Text = text };
            button.Click += (sender, e) =>
            {
                listener?.OnClick(this, whichButton);
                Dismiss();
            };
            _layout.AddView(button);
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly Context _context;
            readonly int _themeResId;
            string _title, _message;
            Android.Views.View _view;
            IDialogInterfaceOnDismissListener _onDismiss;
            readonly List<(int Which, string Text, IDialogInterfaceOnClickListener Listener)> _buttons = new List<(int, string, IDialogInterfaceOnClickListener)>();

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                _context = context;
                _themeResId = themeResId;
            }

            public virtual Builder SetTitle(string title)
            {
                _title = title;
                return this;
            }

            public virtual Builder SetMessage(string message)
            {
                _message = message;
                return this;
            }

            public virtual Builder SetView(Android.Views.View view)
            {
                _view = view;
                return this;
            }

            public virtual Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Positive, text, listener);

            public virtual Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => Button(DialogButtonType.Negative, text, listener);

            public virtual Builder SetOnDismissListener(IDialogInterfaceOnDismissListener onDismissListener)
            {
                _onDismiss = onDismissListener;
                return this;
            }

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(_context, _themeResId);
                dialog.SetTitle(_title);
                dialog.SetMessage(_message);
                dialog.SetView(_view);
                foreach (var button in _buttons)
                    dialog.SetButton(button.Which, button.Text, button.Listener);
                dialog.SetOnDismissListener(_onDismiss);
                return dialog;
            }

            public virtual AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            Builder Button(DialogButtonType which, string text, IDialogInterfaceOnClickListener listener)
            {
                // Setting a button again replaces it and moves it to the end, and buttons show in
                // the order they were set; AndroidX places positive, negative and neutral buttons
                // by their type, whatever the order.
                _buttons.RemoveAll(b => b.Which == (int)which);
                _buttons.Add(((int)which, text, listener));
                return this;
            }
        }
    }

    public partial class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context, int theme) : base(context, theme)
        {
        }
    }
}
