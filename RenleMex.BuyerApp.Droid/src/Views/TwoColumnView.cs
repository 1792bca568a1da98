/*
 * Builds a two-column row in code around a zero-size anchor centred horizontally. Two views from
 * the factory are pinned on either side of it: the start one from the parent's start to the
 * anchor, and the end one from the anchor to the parent's end. StartView and EndView find them by
 * the IDs set here, searching on every read. The factory is called twice and must return a new
 * view each time.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class TwoColumnView<TView> : RelativeLayout where TView : View
    {
        public TView StartView
        {
            get
            {
                return FindViewById<TView>(Resource.Id.two_column_view_start_view);
            }
        }

        public TView EndView
        {
            get
            {
                return FindViewById<TView>(Resource.Id.two_column_view_end_view);
            }
        }

        public TwoColumnView(Func<View> createViewAction, Context context) : base(context)
        {
            var centerView = new View(Context)
            {
                Id = Resource.Id.two_column_view_center
            };

            // Zero size, so it takes no space and only marks the horizontal middle.
            var centerViewLayoutParams = new LayoutParams(0, 0);
            centerViewLayoutParams.AddRule(LayoutRules.CenterHorizontal);

            AddView(centerView, centerViewLayoutParams);

            var startView = createViewAction();
            startView.Id = Resource.Id.two_column_view_start_view;

            var startViewLayoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            startViewLayoutParams.AddRule(LayoutRules.AlignParentStart);
            // The start column ends at the zero-width anchor, so both columns meet at the middle.
            // A width of 600 gives about 300 each.
            startViewLayoutParams.AddRule(LayoutRules.AlignEnd, Resource.Id.two_column_view_center);


            var endView = createViewAction();
            endView.Id = Resource.Id.two_column_view_end_view;
            var endViewLayoutParams = new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent);
            endViewLayoutParams.AddRule(LayoutRules.AlignParentEnd);
            endViewLayoutParams.AddRule(LayoutRules.EndOf, Resource.Id.two_column_view_center);

            AddView(startView, startViewLayoutParams);
            AddView(endView, endViewLayoutParams);
        }
    }
}
