/*
 * ViewPager whose OnInterceptTouchEvent catches the IllegalArgumentException the base
 * implementation may throw, so a touch that triggers it does not propagate the exception.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ViewPager.Widget;
using Java.Lang;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class IllegalArgumentSwallowViewPager : ViewPager 
    {    
        public IllegalArgumentSwallowViewPager(Context context) : base (context) 
        {
        }

        public IllegalArgumentSwallowViewPager(Context context, IAttributeSet attrs) : base (context, attrs) 
        {
        }

        protected IllegalArgumentSwallowViewPager(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            try 
            {
                return base.OnInterceptTouchEvent (ev);
            } 
            catch (IllegalArgumentException) 
            {
                // Returning false leaves the event unintercepted, so it goes on to the child views
                // as if the pager had ignored it.
                return false;
            }
        }
    }
}
