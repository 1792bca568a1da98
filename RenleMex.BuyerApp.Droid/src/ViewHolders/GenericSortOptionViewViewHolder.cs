/*
 * Renders one selectable row in a sort or filter list and reports taps on it. A Bind overload,
 * chosen by the row's view model type, fills the label and content descriptions. It then attaches
 * a binding that restyles the row whenever IsSelected changes. Bindings are detached at the start
 * of each Bind and in SafeDispose, so a reused holder follows only the model it currently shows.
 * The click handler is wired once in the constructor and hands whichever model is bound at tap
 * time to ItemSelectedListener.
 */
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using GalaSoft.MvvmLight.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;

namespace RenleMex.BuyerApp.Droid.ViewHolders
{
    public class GenericSortOptionViewViewHolder : ItemViewHolder, ISelectableViewHolder<ISortFilterCellViewModel>, ISafeDisposable
    {
        /// <summary>
        /// Both Bind overloads store their model here as the shared selectable interface, so
        /// UpdateSelection and the click handler work for either kind of row.
        /// </summary>
        private ISelectableSortFilterCellViewModel _viewModel;

        private TextView _sortOptionName;
        private ImageView _selectionImageView;

        /// <summary>
        /// Keeps the Binding objects referenced while attached and gives Unbind a handle to detach
        /// them before the holder is rebound or disposed.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        public IItemSelectedListener<ISortFilterCellViewModel> ItemSelectedListener { get; set; }

        public GenericSortOptionViewViewHolder(View view) : base(view)
        {
            _sortOptionName = view.FindViewById<TextView>(Resource.Id.GenericSortCellViewHolderName);
            _selectionImageView = view.FindViewById<ImageView>(Resource.Id.GenericSortOptionCellSelectionImageView);

            // Subscribed once per holder rather than in Bind, so repeated binds of a reused holder
            // never stack handlers.
            view.Click += OnItemSelected;
        }

        public void SafeDispose()
        {
            Unbind();
        }

        public void Bind(GenericSortOptionCellViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;

            _sortOptionName.Text = _viewModel?.Label;
            // The two overloads differ only in these fixed content descriptions, which tell sort
            // rows and extra-option rows apart.
            ItemView.ContentDescription = nameof(GenericSortOptionViewViewHolder);
            _sortOptionName.ContentDescription = "SortOptionTitleLabel";

            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected)
                .WhenSourceChanges(UpdateSelection));
        }

        public void Bind(GenericExtraOptionCellViewModel viewModel)
        {
            Unbind();

            _viewModel = viewModel;

            _sortOptionName.Text = _viewModel?.Label;
            ItemView.ContentDescription = "ExtraOptionViewHolder";
            _sortOptionName.ContentDescription = "ExtraOptionTitleLabel";

            _bindings.Add(this.SetBinding(() => _viewModel.IsSelected)
                .WhenSourceChanges(UpdateSelection));
        }

        private void Unbind()
        {
            _bindings.DetachAll();
        }

        private void OnItemSelected(object sender, EventArgs e)
        {
            ItemSelectedListener?.OnItemSelected(_viewModel);
        }

        /// <summary>
        /// The image visibility comes from the converter applied to IsSelected, and the label is
        /// bold when IsSelected is true and normal otherwise.
        /// </summary>
        private void UpdateSelection()
        {
            _selectionImageView.Visibility = BindingConverters.VisibilityInvisibleConverter(_viewModel.IsSelected);
            _sortOptionName.SetTypeface(null, _viewModel.IsSelected ? TypefaceStyle.Bold : TypefaceStyle.Normal);
        }
    }
}
