/*
 * Extension helpers for Android views: margin and height setters, measuring, choosing a
 * ViewAnimator child by id, starting or stopping animatable drawables, and growing or trimming a
 * ViewGroup's children. The setters edit the existing layout params and assign them back, because
 * assigning them is what makes the view request a new layout.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using static Android.Views.View;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class ViewExtensions
    {
        public static ViewGroup.MarginLayoutParams GetMargins(this View view)
        {
            // Throws InvalidCastException when the view's params are not margin params; the margin
            // setters and TotalHeight inherit that.
            return (ViewGroup.MarginLayoutParams)view.LayoutParameters;
        }

        public static void SetMarginTop(this View view, int marginPixelSize)
        {
            var margins = view.GetMargins();
            margins.TopMargin = marginPixelSize;
            view.LayoutParameters = margins;
        }

        public static void SetMarginEnd(this View view, int marginPixelSize)
        {
            var margins = view.GetMargins();
            margins.MarginEnd = marginPixelSize;
            view.LayoutParameters = margins;
        }

        public static void SetHeight(this View view, int heightPixelSize)
        {
            var layoutParams = view.LayoutParameters;
            layoutParams.Height = heightPixelSize;
            view.LayoutParameters = layoutParams;
        }

        public static int TotalHeight(this View view)
        {
            // Measures without constraints, so this is the view's natural height rather than one
            // limited by its parent, plus both vertical margins.
            view.ForceMeasure();
            return view.MeasuredHeight + view.GetMargins().TopMargin + view.GetMargins().BottomMargin;
        }

        public static void ForceMeasure(this View view)
        {
            // A size of 0 with Unspecified mode places no limit on either dimension.
            var measureSpec = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            view.Measure(measureSpec, measureSpec);
        }

        public static void SetDisplayedChildById(this ViewAnimator viewAnimator, int id)
        {
            // Searches from the last child, so with duplicate ids the last match wins; an id with
            // no match changes nothing, and a match already shown is left untouched.
            for (int viewIndex = viewAnimator.ChildCount - 1; viewIndex >= 0; viewIndex--)
            {
                if (viewAnimator.GetChildAt(viewIndex).Id == id)
                {
                    if (viewAnimator.DisplayedChild != viewIndex)
                    {
                        viewAnimator.DisplayedChild = viewIndex;
                    }

                    return;
                }
            }
        }

        /// <summary>
        /// Does nothing when the drawable is null or not animatable.
        /// </summary>
        public static void StartDrawableAnimationIfAnimatable(this ImageView self)
        {
            Drawable d = self.Drawable;
            if (d is IAnimatable animatable)
            {
                animatable.Start();
            }
        }

        public static void StopDrawableAnimationIfAnimatable(this ImageView self)
        {
            Drawable d = self.Drawable;
            if (d is IAnimatable animatable)
            {
                animatable.Stop();
            }
        }

        public static void RemoveViewWithTag(this ViewGroup self, string tag)
        {
            for (int i = 0; i < self.ChildCount; i++)
            {
                View iview = self.GetChildAt(i);
                try
                {
                    // Only the first child whose tag matches is removed; the loop stops right
                    // after, so the shifted indexes are never read.
                    string actualTag = (string)iview.Tag;
                    if (tag == actualTag)
                    {
                        self.RemoveView(iview);
                        break;
                    }
                }
                catch (InvalidCastException)
                {
                    // Not our view
                }
            }
        }

        /// <summary>
        ///     Ensures ViewGroup to have at least desiredNumberOfViews children.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="desiredNumberOfViews"></param>
        /// <param name="viewFactory"></param>
        public static void AddViewsIfNeeded(this ViewGroup self, int desiredNumberOfViews, Func<View> viewFactory)
        {
            // The factory is called once per missing child; for example, 2 children with 5 desired
            // means three calls, and a desired count at or below the current one adds nothing.
            while (self.ChildCount < desiredNumberOfViews)
            {
                var view = viewFactory();
                self.AddView(view);
            }
        }

        /// <summary>
        ///     Ensures ViewGroup to have no more than desiredNumberOfViews children.
        /// </summary>
        /// <param name="self"></param>
        /// <param name="desiredNumberOfViews"></param>
        public static void RemoveViewsIfNeeded(this ViewGroup self, int desiredNumberOfViews)
        {
            while (self.ChildCount > desiredNumberOfViews)
            {
                // Removes from the front, so the last children are kept; 5 children trimmed to 2
                // keeps the last two.
                self.RemoveViewAt(0);
            }
        }
    }
}
