/*
 * Turns the Firebase Messaging token request, a Java task that reports through listeners, into a
 * .NET Task<string>. ReadTokenAsync stores a new completion source and registers this object for
 * success, failure and cancellation, and whichever callback arrives completes that source. The
 * field is read when a callback runs, so a callback from an earlier request completes the source
 * of the latest call.
 */
using System;
using System.Threading.Tasks;
using Android.Gms.Tasks;
using RenleMex.BuyerApp.Core.Services;
using Firebase.Messaging;

namespace RenleMex.BuyerApp.Droid.Notifications
{
    public class FirebaseTokenReader : Java.Lang.Object, IOnSuccessListener, IOnFailureListener, IOnCanceledListener
    {
        private TaskCompletionSource<string> _tokenTaskCompletionSource;

        public Task<string> ReadTokenAsync()
        {
            _tokenTaskCompletionSource = new TaskCompletionSource<string>();

            var task = FirebaseMessaging.Instance.GetToken();
            task.AddOnSuccessListener(this);
            task.AddOnFailureListener(this);
            task.AddOnCanceledListener(this);

            return _tokenTaskCompletionSource.Task;
        }

        /// <summary>
        /// Failure and cancellation both surface as RequestDeviceTokenException, and the Java
        /// exception itself is not passed on.
        /// </summary>
        public void OnFailure(Java.Lang.Exception e) =>
            _tokenTaskCompletionSource?.TrySetException(
                new RequestDeviceTokenException("Android token task failed", false));

        public void OnSuccess(Java.Lang.Object result) =>
            _tokenTaskCompletionSource?.TrySetResult(result.ToString());

        public void OnCanceled() =>
            _tokenTaskCompletionSource?.TrySetException(
                new RequestDeviceTokenException("Android token task cancelled", false));
    }
}
