// Stand-in for Android.App.AlertDialog and its Builder: title, message and buttons the host can read and tap (see stubs/Android/README.md).
using Android.Content;

namespace Android.App
{
    public partial class AlertDialog : Dialog
    {
        readonly Dictionary<DialogButtonType, (string Text, Action<IDialogInterface, int> Click)> _buttons = new Dictionary<DialogButtonType, (string, Action<IDialogInterface, int>)>();

        protected AlertDialog(Context context) : base(context)
        {
        }

        public string Message { get; private set; }

        public void SetMessage(string message) => Message = message;

        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) =>
            _buttons[whichButton] = (text, (d, w) => handler?.Invoke(d, new DialogClickEventArgs(w)));

        public void SetButton(DialogButtonType whichButton, string text, IDialogInterfaceOnClickListener listener) =>
            _buttons[whichButton] = (text, (d, w) => listener?.OnClick(d, w));

        /// <summary>Host: the text of a button, or null if the dialog has no such button.</summary>
        public string GetButtonText(DialogButtonType whichButton) => _buttons.TryGetValue(whichButton, out var button) ? button.Text : null;

        /// <summary>Host: taps a button: its handler runs, then the dialog is dismissed.</summary>
        public void TapButton(DialogButtonType whichButton)
        {
            var button = _buttons[whichButton];
            button.Click(this, (int)whichButton);
            Dismiss();
        }

        public partial class Builder : Java.Lang.Object
        {
            readonly List<Action<AlertDialog>> _settings = new List<Action<AlertDialog>>();

            public Builder(Context context)
            {
                Context = context;
            }

            public Context Context { get; }

            Builder With(Action<AlertDialog> setting)
            {
                _settings.Add(setting);
                return this;
            }

            public Builder SetTitle(string title) => With(d => d.SetTitle(title));

            public Builder SetTitle(int titleId) => With(d => d.SetTitle(titleId));

            public Builder SetMessage(string message) => With(d => d.SetMessage(message));

            public Builder SetMessage(int messageId) => With(d => d.SetMessage(Context.GetString(messageId)));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Positive, text, handler));

            public Builder SetPositiveButton(string text, IDialogInterfaceOnClickListener listener) => With(d => d.SetButton(DialogButtonType.Positive, text, listener));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Negative, text, handler));

            public Builder SetNegativeButton(string text, IDialogInterfaceOnClickListener listener) => With(d => d.SetButton(DialogButtonType.Negative, text, listener));

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Neutral, text, handler));

            public Builder SetNeutralButton(string text, IDialogInterfaceOnClickListener listener) => With(d => d.SetButton(DialogButtonType.Neutral, text, listener));

            public Builder SetCancelable(bool cancelable) => With(d => d.SetCancelable(cancelable));

            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => With(d => d.SetOnDismissListener(listener));

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => With(d => d.SetOnCancelListener(listener));

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(Context);
                _settings.ForEach(s => s(dialog));
                return dialog;
            }

            public virtual AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }
        }
    }
}
