/*
 * A custom LinearLayout that inflates the home saved-search cell into itself and shows a saved
 * search's name. Both public constructors run Initialize, which looks up the root and label views
 * and hooks the root's click so that it reports the bound view model to ItemSelectedListener. Bind
 * detaches the previous view model's command link, then attaches the new item's
 * OpenSearchesCommand to the same root view.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Adapters;
using System;
using System.Collections.Generic;
using Android.Views;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Home
{
    public class HomeSavedSearchView : LinearLayout, ISelectableViewHolder<SavedSearchCellViewModel>
    {
        private ViewGroup _savedSearchRootView;
        private TextView _savedSearchLabel;
        private SavedSearchCellViewModel _viewModel;
        /// <summary>
        /// Click-to-command links made in Bind, detached by Unbind at the start of the next Bind.
        /// </summary>
        private List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

		public HomeSavedSearchView(Context context) : base(context)
		{
			Initialize();
		}

		public HomeSavedSearchView(Context context, IAttributeSet attrs) : base(context, attrs)
		{   
			Initialize();
		}
		
		/// <summary>
		/// Used when the runtime wraps an existing Java instance; it skips Initialize, so the child
		/// view fields stay unset on this path.
		/// </summary>
		protected HomeSavedSearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) 
		{
		}

        public IItemSelectedListener<SavedSearchCellViewModel> ItemSelectedListener { get; set; }

        public void Bind(SavedSearchCellViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            _savedSearchLabel.Text = viewModel.Name;
			// The link is stored so the next Bind can detach this command before attaching
			// another.
			_eventToCommandInfo.Add(_savedSearchRootView.SetDetachableClickCommand(_viewModel.OpenSearchesCommand));
        }
        
        private void OnItemTapped(object sender, EventArgs e)
        {
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
        }
        
        private void Initialize()
        {
	        // The cast requires Context to be an Activity. With attachToRoot true, the cell
	        // becomes a child of this layout, and the returned view is this layout.
	        var view = ((Activity)Context).LayoutInflater.Inflate(Resource.Layout.HomeSavedSearchCell, this, true);
			_savedSearchRootView = view.FindViewById<ViewGroup>(Resource.Id.homeSavedSearchCellRoot);
			_savedSearchLabel = view.FindViewById<TextView>(Resource.Id.savedSearchLabel);

			_savedSearchRootView.Click += OnItemTapped;
        }
    }
}
