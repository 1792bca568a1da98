/*
 * Displays one notification frequency option as a title, a description and a checkable image, and
 * keeps their selected look in step with the view model's IsSelected. Bind detaches earlier
 * bindings, sets the fixed text, and then registers a binding whose WhenSourceChanges callback,
 * UpdateSelection, sets Activated, the check state and the title typeface. The holder also gives
 * item decoration its sizes: no top separator or side padding, and a bottom gap of the default
 * vertical padding. A row tap passes the bound view model to ItemSelectedListener.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex.Notifications;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.ViewHolders.RalteMex
{
    public class NotificationFrequencyOptionViewHolder : RecyclerView.ViewHolder, IVerticalDecoratedViewHolder, IVerticalDecoratedViewHolderWithHorizontalPadding, ISelectableViewHolder<NotificationFrequencyOptionViewModel>
    {
        private NotificationFrequencyOptionViewModel _viewModel;

        private TextView _titleTextView;
        private TextView _descriptionTextView;
        private CheckableImageView _checkableImageView;

        /// <summary>
        /// Bindings for the current view model; Unbind detaches them so selection changes on an
        /// earlier item no longer restyle this recycled row.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public NotificationFrequencyOptionViewHolder(Android.Views.View view) : base(view)
        {
            _titleTextView = view.FindViewById<TextView>(Resource.Id.NotificationFrequencyOptionTitle);
            _descriptionTextView = view.FindViewById<TextView>(Resource.Id.NotificationFrequencyOptionDescription);
            _checkableImageView = view.FindViewById<CheckableImageView>(Resource.Id.NotificationFrequencyOptionCheckBox);

            view.Click += OnItemSelected;
        }

        public IItemSelectedListener<NotificationFrequencyOptionViewModel> ItemSelectedListener { get; set; }

        public int TopSeparatorHeightInPixels => 0;

        /// <summary>
        /// Read from resources each time the decoration asks, converted to whole pixels for the
        /// current density.
        /// </summary>
        public int BottomSeparatorHeightInPixels => ItemView.Resources.GetDimensionPixelSize(Resource.Dimension.default_vertical_padding);

        public int LeftPaddingInPixels => 0;

        public int RightPaddingInPixels => 0;

        public void Bind(NotificationFrequencyOptionViewModel viewModel)
        {
            // Detaching first means only the binding made below stays attached after a rebind.
            Unbind();

            _viewModel = viewModel;

            // The title is set before the binding; UpdateSelection restyles this same
            // FrequencyOptionTitle string, so the text must already be in the view.
            _titleTextView.Text = _viewModel.FrequencyOptionTitle;
            _descriptionTextView.Text = _viewModel.FrequencyOptionDescription;

            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected).WhenSourceChanges(UpdateSelection));
        }

        /// <summary>
        /// Activated, the check mark and the title weight are all derived from the one IsSelected
        /// value, so they cannot disagree.
        /// </summary>
        private void UpdateSelection()
        {
            ItemView.Activated = _viewModel.IsSelected;
            _checkableImageView.IsChecked = _viewModel.IsSelected;

            // Both branches restyle the full title, so each change sets the typeface for the new
            // state rather than leaving the earlier state's styling.
            if (_viewModel.IsSelected)
            {
                _titleTextView.TypefaceSubstring("sans-serif-medium", _viewModel.FrequencyOptionTitle);
            }
            else
            {
                _titleTextView.TypefaceSubstring(string.Empty, _viewModel.FrequencyOptionTitle);
            }
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener.OnItemSelected(_viewModel);
        }
    }
}
