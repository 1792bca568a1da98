using Android.OS;
using AndroidX.AppCompat.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Droid.Activities.Startup;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.BiometricAuthentication;
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.Services;
using AndroidX.Biometric;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// Base of the app's activities. When Android restarts the process straight into one of them,
    /// the app's registrations are missing: AppRestarted is then true, the activity finishes and
    /// the app starts again from the splash screen, with a fresh task.
    /// </summary>
    public class BaseActivity : AppCompatActivity, BiometricAuthenticationService.IBiometricAuthenticationPresenter
    {
        protected bool AppRestarted { get; private set; }

        protected List<Binding> Bindings { get; } = new List<Binding>();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            AppRestarted = !DependencyLocator.Current.IsRegistered;
            // The splash screen itself only bails out, so it never restarts itself.
            if (AppRestarted && this is not SplashActivity)
            {
                StartActivity(SplashActivity.NewClearHistoryIntent(this));
                Finish();
            }
        }

        // The process-wide dialog services show over the screen in front.
        protected override void OnResume()
        {
            base.OnResume();
            DialogService.Current.AttachActivity(this);
            VersionAcknowledgementDialogService.Current.AttachActivity(this);
            BiometricAuthenticationService.Current.AttachBiometricAuthenticationPresenter(this);
        }

        /// <summary>Asks for the user's biometrics, which unlock the cipher of the stored password; an error or cancel fails the task.</summary>
        public Task PresentBiometricAuthenticationAsync(Javax.Crypto.Cipher cipher)
        {
            var result = new TaskCompletionSource<bool>();
            var callback = new BiometricPromptCallback(null, () => result.TrySetResult(true),
                (code, message) => result.TrySetException(new PasswordDecryptionException(message?.ToString(),
                    code is BiometricPrompt.ErrorUserCanceled or BiometricPrompt.ErrorNegativeButton ? PasswordDecryptionException.FailReason.Canceled : PasswordDecryptionException.FailReason.UnknownFailure)));
            var info = new BiometricPrompt.PromptInfo.Builder().SetTitle(AppResources.LoginButtonTitle).SetNegativeButtonText(AppResources.Cancel).Build();
            RunOnUiThread(() => new BiometricPrompt(this, callback).Authenticate(info, new BiometricPrompt.CryptoObject(cipher)));
            return result.Task;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Bindings.DetachAll();
        }
    }
}
