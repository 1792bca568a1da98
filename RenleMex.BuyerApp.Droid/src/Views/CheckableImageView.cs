/*
 * Image view with an extra checked drawable state, so selector drawables can change their look
 * when IsChecked is true.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.AppCompat.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class CheckableImageView : AppCompatImageView
    {
        private bool _isChecked;
        private readonly int[] _isCheckedState = { Resource.Attribute.state_ischeck };

        public CheckableImageView(Context context) : base(context)
        {
        }

        public CheckableImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckableImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public CheckableImageView(IntPtr handle, JniHandleOwnership owner) : base(handle, owner)
        {
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }

            set
            {
                // RefreshDrawableState makes Android call OnCreateDrawableState again, which
                // applies the new state.
                _isChecked = value;
                RefreshDrawableState();
            }
        }

        public override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one extra slot so MergeDrawableStates has room to append state_ischeck.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
            if (IsChecked)
            {
                View.MergeDrawableStates(drawableState, _isCheckedState);
            }

            return drawableState;
        }
    }
}
