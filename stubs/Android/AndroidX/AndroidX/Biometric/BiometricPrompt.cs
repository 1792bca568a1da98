// Stand-in for AndroidX.Biometric.BiometricPrompt (see stubs/Android/README.md): a dialog the host's user passes, fails or cancels.
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using Java.Lang;
using Javax.Crypto;

namespace AndroidX.Biometric
{
    public partial class BiometricPrompt : Java.Lang.Object
    {
        const int ErrorCanceled = 5;
        public const int ErrorUserCanceled = 10;
        public const int ErrorNegativeButton = 13;

        readonly FragmentActivity _activity;
        readonly AuthenticationCallback _callback;
        Dialog _dialog;

        public BiometricPrompt(FragmentActivity activity, AuthenticationCallback callback)
        {
            _activity = activity;
            _callback = callback;
        }

        // For the host: the prompt now showing, if any.
        public static BiometricPrompt Current { get; private set; }

        /// <summary>
        /// The crypto argument is ignored in this stub, and the result carries no crypto object,
        /// unlike AndroidX, which authenticates with the given cipher and returns it in the result.
        /// </summary>
        public void Authenticate(PromptInfo info, CryptoObject crypto)
        {
            CancelAuthentication();
            var layout = new LinearLayout(_activity) { Orientation = Orientation.Vertical };
            if (!string.IsNullOrEmpty(info.Title))
                layout.AddView(new TextView(_activity) { Text = info.Title });
            if (!string.IsNullOrEmpty(info.NegativeButtonText))
            {
                var negative = new Button(_activity) { Text = info.NegativeButtonText };
                negative.Click += (sender, e) => End(() => _callback.OnAuthenticationError(ErrorNegativeButton, new Java.Lang.String(info.NegativeButtonText)));
                layout.AddView(negative);
            }
            _dialog = new Dialog(_activity);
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
        public void Pass() => End(() => _callback.OnAuthenticationSucceeded(new AuthenticationResult()));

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

        // The callback runs on the main thread.
        void Report(Action report) => new Android.OS.Handler(Android.OS.Looper.MainLooper).Post(report);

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
            internal AuthenticationResult()
            {
            }
        }

        public partial class CryptoObject : Java.Lang.Object
        {
            /// <summary>
            /// This stub drops the cipher, while the AndroidX class keeps it for GetCipher.
            /// </summary>
            public CryptoObject(Cipher cipher)
            {
            }
        }

        public partial class PromptInfo : Java.Lang.Object
        {
            internal PromptInfo()
            {
            }

            internal string Title { get; set; }

            internal string NegativeButtonText { get; set; }

            public partial class Builder : Java.Lang.Object
            {
                readonly PromptInfo _info = new PromptInfo();

                public Builder SetTitle(string title)
                {
                    _info.Title = title;
                    return this;
                }

                public Builder SetNegativeButtonText(string negativeButtonText)
                {
                    _info.NegativeButtonText = negativeButtonText;
                    return this;
                }

                /// <summary>
                /// This stub builds without checks, unlike AndroidX, which throws when the title is
                /// empty or, without device credential, the negative button text is empty.
                /// </summary>
                public PromptInfo Build() => _info;
            }
        }
    }
}
