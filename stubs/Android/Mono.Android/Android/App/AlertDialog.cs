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

        /// <summary>
        /// The handler gets an empty DialogClickEventArgs without the Which value that Android sets
        /// to the tapped button.
        /// </summary>
        public void SetButton(DialogButtonType whichButton, string text, EventHandler<DialogClickEventArgs> handler) =>
            _buttons[whichButton] = (text, (d, w) => handler?.Invoke(d, new DialogClickEventArgs()));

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

            public Builder SetMessage(string message) => With(d => d.SetMessage(message));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Positive, text, handler));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => With(d => d.SetButton(DialogButtonType.Negative, text, handler));

            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => With(d => d.SetOnDismissListener(listener));

            public virtual AlertDialog Create()
            {
                var dialog = new AlertDialog(Context);
                _settings.ForEach(s => s(dialog));
                return dialog;
            }
        }
    }
}
