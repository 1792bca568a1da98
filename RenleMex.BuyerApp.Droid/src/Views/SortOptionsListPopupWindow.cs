/*
 * Shows sort options in a modal ListPopupWindow anchored to a given view, sized from a measurement
 * of the option with the longest name. ShowPopup builds its own collection from each option's
 * Clone() result and binds the list to it, so click handling changes IsChecked only on items of
 * that collection. A click checks exactly one item, refreshes the list, posts Dismiss to run 50 ms
 * later on the main looper, and then calls the action passed to the constructor.
 * OnPopupListItemClickedListener lets a plain delegate serve as the Java item-click listener.
 */
using Android.Widget;
using System.Collections.ObjectModel;

using AndroidX.AppCompat.Widget;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.Adapters;
using System.Linq;
using System;
using Android.Views;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class SortOptionsListPopupWindow : ListPopupWindow
    {
        private Activity _activity;
        private SortOptionViewHolder _sortMeasurementViewHolder;
        private Action<AdapterView, View, int, long> _onClickAction;

        private ObservingListViewAdapter<SortOptionCellViewModel> _adapter;
        private SmartObservableCollection<SortOptionCellViewModel> _sortOptions;

        public SortOptionsListPopupWindow(Activity activity, Action<AdapterView, View, int, long> onClickAction) : base(activity)
        {
            _onClickAction = onClickAction;
            _activity = activity;
            Modal = true;

            var itemView = _activity.LayoutInflater.Inflate(Resource.Layout.list_item_filter_measurement, null, false);
            // Off-screen holder used only to measure a row in ShowPopup; it is never added to the
            // popup's list.
            _sortMeasurementViewHolder = new SortOptionViewHolder(itemView);
        }

        protected SortOptionsListPopupWindow(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void ShowPopup(ObservableCollection<SortOptionCellViewModel> sortOptions, View anchor)
        {
            var sortOptionsDTO = sortOptions.Select(sortOption => sortOption.Clone()).ToList();
            _sortOptions = new SmartObservableCollection<SortOptionCellViewModel>(sortOptionsDTO);
            // Max throws InvalidOperationException on an empty list, so at least one option is
            // required. First then picks the earliest option among those tied for the longest
            // name.
            var maxNameLength = _sortOptions.Max(sortOption => sortOption.Name.Length);

            var maxItem = _sortOptions.First(sortOption => sortOption.Name.Length == maxNameLength);
            _sortMeasurementViewHolder.Bind(maxItem);
            _sortMeasurementViewHolder.ItemView.ForceMeasure();

            var width = _sortMeasurementViewHolder.ItemView.MeasuredWidth + _activity.Resources.GetDimensionPixelSize(Resource.Dimension.content_padding_vertical);
            // Height adds 45 px to the total height of the rows: 4 rows of 120 px give 525, and
            // the popup height dimension below caps the result.
            var height = sortOptions.Count * _sortMeasurementViewHolder.ItemView.MeasuredHeight + 45;

            Width = Math.Min(width, _activity.Resources.GetDimensionPixelSize(Resource.Dimension.popup_window_width));
            Height = Math.Min(height, _activity.Resources.GetDimensionPixelSize(Resource.Dimension.popup_window_height));

            AnchorView = anchor;

            _adapter = _sortOptions.GetListViewAdapter(CreateSortOptionsViewHolder, BindSortOptionsViewHolder);
            SetAdapter(_adapter);
            SetOnItemClickListener(new OnPopupListItemClickedListener(OnItemClick));
            Show();
        }

        private void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            // Clears every item through a ToList snapshot before checking the clicked one, so
            // exactly one item is checked afterwards.
            _sortOptions.ToList().ForEach(sortOption => sortOption.IsChecked = false);
            _sortOptions[position].IsChecked = true;
            _adapter.NotifyDataSetChanged();

            var handler = new Handler(Looper.MainLooper);
            var action = new Action(Dismiss);
            handler.PostDelayed(action, 50);

            // Runs immediately, before the delayed Dismiss, while the popup is still showing.
            _onClickAction.Invoke(parent, view, position, id);
        }

        private ListItemViewHolder<SortOptionCellViewModel> CreateSortOptionsViewHolder(int position, ViewGroup parent)
        {
            var itemView = (parent.Context as Activity).LayoutInflater
                .Inflate(Resource.Layout.list_item_filter_measurement, parent, false);

            return new SortOptionViewHolder(itemView);
        }

        private void BindSortOptionsViewHolder(SortOptionCellViewModel viewModel, ListItemViewHolder<SortOptionCellViewModel> viewHolder)
        {
            (viewHolder as SortOptionViewHolder).Bind(viewModel);
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so the managed class can implement the Java listener interface
    /// and be passed to SetOnItemClickListener.
    /// </summary>
    public class OnPopupListItemClickedListener : Java.Lang.Object, AdapterView.IOnItemClickListener
    {
        private Action<AdapterView, View, int, long> _onClickAction;

        public OnPopupListItemClickedListener(Action<AdapterView, View, int, long> onClickAction)
        {
            _onClickAction = onClickAction;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            _onClickAction.Invoke(parent, view, position, id);
        }
    }
}
