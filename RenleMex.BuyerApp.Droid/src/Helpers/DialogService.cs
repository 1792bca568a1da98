/*
 * Shows a two-button Material alert on the attached activity and exposes the user's choice as an
 * awaitable bool. AttachActivity must be called before ShowMessage, or ShowMessage throws; the
 * shared Current instance holds the activity only weakly, so it does not keep a destroyed activity
 * alive.
 */
using System;
using System.Threading.Tasks;
using AndroidX.AppCompat.App;
using RenleMex.BuyerApp.Core.Views;
using Google.Android.Material.Dialog;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class DialogService : IDialogService
{
    private static Lazy<DialogService> _current = new Lazy<DialogService>(() => new DialogService());
    private WeakReference<AppCompatActivity> _activityReference = new WeakReference<AppCompatActivity>(null);

    public static DialogService Current => _current.Value;

    public void AttachActivity(AppCompatActivity activity)
    {
        _activityReference = new WeakReference<AppCompatActivity>(activity);
    }

    public Task<bool> ShowMessage(string title, string message, string buttonConfirmText, string buttonCancelText, bool negative = false)
    {
        if (_activityReference.TryGetTarget(out var activity))
        {
            // A destroyed or finishing activity cannot host a dialog, so the call resolves to
            // false without showing anything.
            if (activity.IsDestroyed || activity.IsFinishing)
            {
                return Task.FromResult(false);
            }
            
            var completionSource = new TaskCompletionSource<bool>();

            // Confirm resolves true; cancel, or dismissing without a button, resolves false. A
            // button tap also dismisses the dialog, and TrySetResult ignores that second result.
            new MaterialAlertDialogBuilder(activity)
                .SetTitle(title)
                .SetMessage(message)
                .SetOnDismissListener(new AlertDialogDismissListener(() => completionSource.TrySetResult(false)))
                .SetPositiveButton(buttonConfirmText, new AlertButtonClickListener(() => completionSource.TrySetResult(true)))
                .SetNegativeButton(buttonCancelText, new AlertButtonClickListener(() => completionSource.TrySetResult(false)))
                .Show();

            return completionSource.Task;
        }

        throw new InvalidOperationException("Cannot show dialog because there is no activity started");
    }
}
