// Stand-in for Play services' Android.Gms.Tasks: a task that is already complete and tells the listeners added to it.
using Android.Runtime;

namespace Android.Gms.Tasks
{
    public partial class Task : Java.Lang.Object
    {
        private readonly Java.Lang.Object _result;
        private readonly Java.Lang.Exception _exception;

        internal Task(Java.Lang.Object result, Java.Lang.Exception exception = null)
        {
            _result = result;
            _exception = exception;
        }

        public Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            // The listener runs at once on the calling thread, inside this call, where Play
            // services posts it to the main thread.
            if (_exception == null)
                listener.OnSuccess(_result);
            return this;
        }

        public Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (_exception != null)
                listener.OnFailure(_exception);
            return this;
        }

        public Task AddOnCanceledListener(IOnCanceledListener listener) => this;
    }

    public partial interface IOnSuccessListener : IJavaObject
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public partial interface IOnFailureListener : IJavaObject
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public partial interface IOnCanceledListener : IJavaObject
    {
        void OnCanceled();
    }
}
