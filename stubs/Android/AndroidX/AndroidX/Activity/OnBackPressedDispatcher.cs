// Stand-in for AndroidX.Activity.OnBackPressedDispatcher and OnBackPressedCallback (see stubs/Android/README.md).
namespace AndroidX.Activity
{
    public sealed partial class OnBackPressedDispatcher : Java.Lang.Object
    {
        readonly Action _fallback;
        readonly List<OnBackPressedCallback> _callbacks = new List<OnBackPressedCallback>();

        internal OnBackPressedDispatcher(Action fallback)
        {
            _fallback = fallback;
        }

        public void AddCallback(OnBackPressedCallback onBackPressedCallback) => _callbacks.Add(onBackPressedCallback);

        // The callback added last that is enabled handles the press; with none, the activity's own back acts.
        public void OnBackPressed()
        {
            var callback = _callbacks.LastOrDefault(c => c.Enabled);
            if (callback != null)
                callback.HandleOnBackPressed();
            else
                _fallback?.Invoke();
        }
    }

    public abstract partial class OnBackPressedCallback : Java.Lang.Object
    {
        protected OnBackPressedCallback(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; set; }

        public abstract void HandleOnBackPressed();
    }
}
