/*
 * A layout that adds one extra entry to its drawable state while its error flag is set. Setting
 * the flag makes Android rebuild that state through OnCreateDrawableState.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    /// <summary>
    /// RelativeLayout that adds the state_error drawable state while HasError is true, so a
    /// state-list background can show an input field in error.
    /// </summary>
    public class ErrorStateRelativeLayout : RelativeLayout
    {
        private bool _hasError;
        private readonly int[] _errorState = { Resource.Attribute.state_error };

        public ErrorStateRelativeLayout(Context context) : base(context) { }
        public ErrorStateRelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected ErrorStateRelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public bool HasError
        {
            get => _hasError;
            set
            {
                _hasError = value;
                // This asks Android to call OnCreateDrawableState again, so the background
                // switches as soon as HasError is assigned, even if the value is unchanged.
                RefreshDrawableState();
            }
        }

        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // The one extra slot asked for here is where MergeDrawableStates puts the single error
            // state.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
            if (HasError)
            {
                MergeDrawableStates(drawableState, _errorState);
            }

            return drawableState;
        }
    }
}
