// Stand-in for AndroidX.Biometric.BiometricPrompt (see stubs/Android/README.md): a dialog the host's user passes, fails or cancels.
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.Lang;
using Java.Util.Concurrent;
using Javax.Crypto;

namespace AndroidX.Biometric
{
    public partial class BiometricPrompt : Java.Lang.Object
    {
        public const int ErrorCanceled = 5;
        public const int ErrorUserCanceled = 10;
        public const int ErrorNegativeButton = 13;
        public const int AuthenticationResultTypeBiometric = 2;

        readonly Func<FragmentActivity> _activity;
        readonly IExecutor _executor;
        readonly AuthenticationCallback _callback;
        Dialog _dialog;
        CryptoObject _crypto;

        public BiometricPrompt(FragmentActivity activity, AuthenticationCallback callback) : this(activity, null, callback)
        {
        }

        public BiometricPrompt(FragmentActivity activity, IExecutor executor, AuthenticationCallback callback)
        {
            _activity = () => activity;
            _executor = executor;
            _callback = callback;
        }

        public BiometricPrompt(AndroidX.Fragment.App.Fragment fragment, AuthenticationCallback callback) : this(fragment, null, callback)
        {
        }

        public BiometricPrompt(AndroidX.Fragment.App.Fragment fragment, IExecutor executor, AuthenticationCallback callback)
        {
            _activity = () => fragment.Activity;
            _executor = executor;
            _callback = callback;
        }

        // For the host: the prompt now showing, if any.
        public static BiometricPrompt Current { get; private set; }

        public PromptInfo Info { get; private set; }

        public void Authenticate(PromptInfo info) => Authenticate(info, null);

        public void Authenticate(PromptInfo info, CryptoObject crypto)
        {
            CancelAuthentication();
            Info = info;
            _crypto = crypto;
            var activity = _activity();
            var layout = new LinearLayout(activity) { Orientation = Orientation.Vertical };
            foreach (var text in new[] { info.Title, info.Subtitle, info.Description })
                if (!string.IsNullOrEmpty(text))
                    layout.AddView(new TextView(activity) { Text = text });
            if (!string.IsNullOrEmpty(info.NegativeButtonText))
            {
                var negative = new Button(activity) { Text = info.NegativeButtonText };
                negative.Click += (sender, e) => End(() => _callback.OnAuthenticationError(ErrorNegativeButton, new Java.Lang.String(info.NegativeButtonText)));
                layout.AddView(negative);
            }
            _dialog = new Dialog(activity);
            _dialog.SetContentView(layout);
            _dialog.SetCancelable(true);
            _dialog.CancelEvent += (sender, e) => End(() => _callback.OnAuthenticationError(ErrorUserCanceled, new Java.Lang.String("Authentication canceled by user.")));
            _dialog.Show();
            Current = this;
        }

        public void CancelAuthentication()
        {
            if (_dialog != null)
                End(() => _callback.OnAuthenticationError(ErrorCanceled, new Java.Lang.String("Authentication canceled.")));
        }

        // For the host: the user's finger is recognised.
        public void Pass() => End(() => _callback.OnAuthenticationSucceeded(new AuthenticationResult(_crypto, AuthenticationResultTypeBiometric)));

        // For the host: a finger is not recognised; the prompt stays open.
        public void Fail()
        {
            if (_dialog != null)
                Report(_callback.OnAuthenticationFailed);
        }

        // For the host: the user dismisses the prompt.
        public void Cancel() => _dialog?.Cancel();

        void End(Action report)
        {
            if (_dialog == null)
                return;
            var dialog = _dialog;
            _dialog = null;
            if (Current == this)
                Current = null;
            dialog.Dismiss();
            Report(report);
        }

        // The callback runs on the given executor, else on the main thread.
        void Report(Action report)
        {
            if (_executor != null)
                _executor.Execute(new Runnable(report));
            else
                new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(report);
        }

        public abstract partial class AuthenticationCallback : Java.Lang.Object
        {
            public virtual void OnAuthenticationError(int errorCode, ICharSequence errString)
            {
            }

            public virtual void OnAuthenticationFailed()
            {
            }

            public virtual void OnAuthenticationSucceeded(AuthenticationResult result)
            {
            }
        }

        public partial class AuthenticationResult : Java.Lang.Object
        {
            internal AuthenticationResult(CryptoObject crypto, int authenticationType)
            {
                CryptoObject = crypto;
                AuthenticationType = authenticationType;
            }

            public CryptoObject CryptoObject { get; }

            public int AuthenticationType { get; }
        }

        public partial class CryptoObject : Java.Lang.Object
        {
            public CryptoObject(Cipher cipher)
            {
                Cipher = cipher;
            }

            public Cipher Cipher { get; }
        }

        public partial class PromptInfo : Java.Lang.Object
        {
            internal PromptInfo()
            {
            }

            public string Title { get; internal set; }

            public string Subtitle { get; internal set; }

            public string Description { get; internal set; }

            public string NegativeButtonText { get; internal set; }

            public int AllowedAuthenticators { get; internal set; }

            public bool IsConfirmationRequired { get; internal set; } = true;

            public partial class Builder : Java.Lang.Object
            {
                readonly PromptInfo _info = new PromptInfo();

                public Builder SetTitle(string title)
                {
                    _info.Title = title;
                    return this;
                }

                public Builder SetSubtitle(string subtitle)
                {
                    _info.Subtitle = subtitle;
                    return this;
                }

                public Builder SetDescription(string description)
                {
                    _info.Description = description;
                    return this;
                }

                public Builder SetNegativeButtonText(string negativeButtonText)
                {
                    _info.NegativeButtonText = negativeButtonText;
                    return this;
                }

                public Builder SetAllowedAuthenticators(int allowedAuthenticators)
                {
                    _info.AllowedAuthenticators = allowedAuthenticators;
                    return this;
                }

                public Builder SetConfirmationRequired(bool confirmationRequired)
                {
                    _info.IsConfirmationRequired = confirmationRequired;
                    return this;
                }

                public PromptInfo Build() => _info;
            }
        }
    }
}
