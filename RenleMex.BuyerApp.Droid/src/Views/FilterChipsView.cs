/*
 * Shows a horizontal list of filter chips with a clear-all button, both fed from a
 * FilterChipsViewModel. Bind unbinds any earlier model, stores the new one, builds the
 * RecyclerView adapter from the model's FilterChipCells, binds the button title and wires
 * ClearAllChipsCommand to the button; the binding and the command info are kept for Unbind. Chip
 * cells are created and filled through the two view holder callbacks passed to the adapter.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Filters;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders;

namespace RenleMex.BuyerApp.Droid.Views
{
    public class FilterChipsView: LinearLayout
    {
        private RecyclerView _chipsRecyclerView;
        private ObservingPlainRecyclerViewAdapter<ChipViewModel> _chipsRecyclerViewAdapter;
        private TextView _chipsClearAllButton;
        private FilterChipsViewModel _viewModel;

        public FilterChipsView(Context context) : base(context)
        {
            Initialize();
        }

        public FilterChipsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public FilterChipsView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public FilterChipsView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        /// <summary>
        /// Unlike the other constructors this one skips Initialize, so the child view fields stay
        /// null on this path.
        /// </summary>
        protected FilterChipsView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// The returned info is not added to _eventToCommandInfo, so Unbind does not detach it and
        /// the caller must.
        /// </summary>
        public EventToCommandInfo SetClearCommand(RelayCommand command)
        {
            return _chipsClearAllButton.SetDetachableClickCommand(command);
        }

        #region Bindings

        private readonly List<Binding> _bindings = new List<Binding>();

        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public void Bind(FilterChipsViewModel viewModel)
        {
            Unbind();
            _viewModel = viewModel;
            Bind();
        }

        #endregion Bindings

        private void Bind()
        {
            ConfigureChipsRecyclerView();

            // Whenever ClearAllButtonTitle changes, HandleClearChipsButton rewrites and restyles
            // the button.
            _bindings.Add(this.SetBinding(() => _viewModel.ClearAllButtonTitle).WhenSourceChanges(HandleClearChipsButton));

            _eventToCommandInfo.Add(_chipsClearAllButton.SetDetachableClickCommand(_viewModel.ClearAllChipsCommand));
        }

        private void HandleClearChipsButton()
        {
            // Styling follows each text assignment, so the placeholder is coloured and set in
            // sans-serif-medium on every new title.
            _chipsClearAllButton.Text = _viewModel.ClearAllButtonTitle;

            _chipsClearAllButton.ColorSubstring(_viewModel.ClearAllPlaceholder, Resource.Color.primaryLight);
            _chipsClearAllButton.TypefaceSubstring("sans-serif-medium", _viewModel.ClearAllPlaceholder);
        }

        private void ConfigureChipsRecyclerView()
        {
            // Chips scroll horizontally in normal, non-reversed order.
            _chipsRecyclerView.SetLayoutManager(new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false));

            // A new adapter is built from FilterChipCells on each Bind, using the create and bind
            // callbacks below.
            _chipsRecyclerViewAdapter = _viewModel.FilterChipCells.GetRecyclerViewAdapter(CreateFilterCellViewHolder,
                    BindFilterCellViewHolder);

            _chipsRecyclerView.SetAdapter(_chipsRecyclerViewAdapter as RecyclerView.Adapter);

            _chipsRecyclerView.AddItemDecoration(new TransparentHorizontalItemDecoration());
        }

        private void Unbind()
        {
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
        }

        /// <summary>
        /// Every holder comes from CreateFilterCellViewHolder, so the cast yields a ChipViewHolder;
        /// position is not used.
        /// </summary>
        private void BindFilterCellViewHolder(RecyclerView.ViewHolder viewHolder, ChipViewModel viewModel, int position)
        {
            (viewHolder as ChipViewHolder).Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateFilterCellViewHolder(ViewGroup parent, int type)
        {
            // attachToRoot is false because the RecyclerView adds the item view itself; the view
            // type is ignored, so all cells share one layout.
            return new ChipViewHolder(LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.ChipView, parent, false));
        }

        private void Initialize()
        {
            LayoutInflater layoutInflater = ((Android.App.Activity) Context).LayoutInflater;
            var view = layoutInflater.Inflate(Resource.Layout.FilterChips, this, true);

            _chipsClearAllButton = view.FindViewById<TextView>(Resource.Id.clearChipsButton);
            _chipsRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.chipsRecyclerView);
        }
    }
}
