/*
 * Wraps the FacetView layout in a RelativeLayout and exposes its single label's text as Text.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class FacetSelectionView: RelativeLayout
    {
        private TextView _selectionNameTextView;
        
        public FacetSelectionView(Context context) : base(context)
        {
            // The cast requires Context to be an Activity; the inflated layout becomes children of
            // this view, so FindViewById finds the label.
            LayoutInflater layoutInflater = ((Android.App.Activity) Context).LayoutInflater;
            layoutInflater.Inflate(Resource.Layout.FacetView, this, true);
            _selectionNameTextView = FindViewById<TextView>(Resource.Id.selectedFacetTextView);
        }

        public string Text
        {
            get => _selectionNameTextView.Text;
            set => _selectionNameTextView.Text = value;
        }
    }
}
