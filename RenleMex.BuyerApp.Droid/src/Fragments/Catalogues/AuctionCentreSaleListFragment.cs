/*
 * Shows one auction centre sale list, today's or tomorrow's, inside a parent fragment, and
 * switches between loading, error, empty and list panels. NewInstance stores the list type as an
 * int in the arguments. OnCreateView reads it back and takes the matching list view model from the
 * parent AuctionCentreFragment. It then builds a recycler view adapter over that model's Sales
 * collection and binds the view state and texts. OnDestroyView detaches the bindings and the
 * command hookup and disposes the adapter, and each new view binds again.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Catalogues;
using static RenleMex.BuyerApp.Core.Views.ViewState;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Catalogues;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Fragments.Catalogues
{
    public class AuctionCentreSaleListFragment : Fragment
    {
        /// <summary>
        /// Bundle key that NewInstance writes the list type under and OnCreateView reads it from.
        /// </summary>
        private const string SaleListKey = "SaleListKey";

        /// <summary>
        /// Bindings and command hookups are kept here so OnDestroyView can detach them together
        /// when the view is torn down.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        private ObservingPlainRecyclerViewAdapter<AuctionCentreSaleCellViewModel> _salesAdapter;

        /// <summary>
        /// Not created by this fragment: it is the parent's Today or Tomorrow list view model,
        /// picked in GetSalesListViewModel.
        /// </summary>
        private AuctionCentreSaleListViewModel _viewModel;
        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private TextView _noContentTitleTextView;
        private TextView _noContentSubtitleTextView;

        public static AuctionCentreSaleListFragment NewInstance(SalesListType saleListType)
        {
            var fragment = new AuctionCentreSaleListFragment();

            var bundle = new Bundle();
            // The enum is stored as its int value, and GetSalesListViewModel compares against the
            // same casts.
            bundle.PutInt(SaleListKey, (int)saleListType);

            fragment.Arguments = bundle;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_auction_centre_sale_list, container, false);

            // Needs arguments set by NewInstance and a parent that is an AuctionCentreFragment,
            // because GetSalesListViewModel casts ParentFragment to that type.
            _viewModel = GetSalesListViewModel(Arguments.GetInt(SaleListKey));

            // The layout root is a ViewAnimator holding the loading, error, no-content and list
            // views, and HandleViewStateChanged switches between them by id.
            _viewAnimator = view as ViewAnimator;
            _loadingView = view.FindViewById<LoadingView>(Resource.Id.loadingView);
            _errorView = view.FindViewById<ErrorView>(Resource.Id.errorView);
            _noContentTitleTextView = view.FindViewById<TextView>(Resource.Id.textViewNoContentTitle);
            _noContentSubtitleTextView = view.FindViewById<TextView>(Resource.Id.textViewNoContentSubtitle);

            // The adapter observes Sales, so the list follows changes in the view model. Cells are
            // made by CreateViewHolder and filled by BindViewHolder.
            _salesAdapter = _viewModel.Sales
                .GetRecyclerViewAdapter(
                    CreateViewHolder,
                    BindViewHolder);

            var saleListRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewSaleLists);
            saleListRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            saleListRecyclerView.SetAdapter(_salesAdapter);
            saleListRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());
            // With change animations off, an updated cell is redrawn in place and does not
            // cross-fade.
            saleListRecyclerView.SetItemAnimator(new DefaultItemAnimator { SupportsChangeAnimations = false });

            // Runs after every view field is assigned, since the binding expressions read those
            // fields.
            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Detaching stops the view model, which belongs to the parent fragment, from pushing
            // values into this destroyed view.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            _salesAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            // HandleViewStateChanged runs when CurrentState changes and picks the panel to show.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.CurrentState).WhenSourceChanges(HandleViewStateChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.LoadingText, () => _loadingView.Title));
            _bindings.Add(this.SetBinding(() => _viewModel.NoSalesAvailableTitle, () => _noContentTitleTextView.Text));
            _bindings.Add(this.SetBinding(() => _viewModel.NoSalesAvailableSubtitle, () => _noContentSubtitleTextView.Text));
            // Tapping retry on the error view runs RetryLoadingSalesCommand, and the returned info
            // lets OnDestroyView undo the hookup.
            _eventToCommandInfo.Add(_errorView.SetDetachableCommand(_viewModel.RetryLoadingSalesCommand));
        }

        private void HandleViewStateChanged()
        {
            // A state not listed here leaves the current child on screen.
            switch (_viewModel.ViewState.CurrentState)
            {
                case State.Loading:
                    _viewAnimator.SetDisplayedChildById(Resource.Id.loadingView);
                    break;
                case State.Error:
                    _viewAnimator.SetDisplayedChildById(Resource.Id.errorView);
                    break;
                case State.NoContent:
                    _viewAnimator.SetDisplayedChildById(Resource.Id.contentNoMatchingSalesHolderView);
                    break;
                case State.Content:
                    _viewAnimator.SetDisplayedChildById(Resource.Id.recyclerViewSaleLists);
                    break;
            }
        }

        private AuctionCentreSaleListViewModel GetSalesListViewModel(int saleListType)
        {
            switch (saleListType)
            {
                case (int)SalesListType.Today:
                    return (ParentFragment as AuctionCentreFragment).ViewModel.TodayAuctionCentreSaleList;
                case (int)SalesListType.Tomorrow:
                    return (ParentFragment as AuctionCentreFragment).ViewModel.TomorrowAuctionCentreSaleList;
                // Any other int, one NewInstance did not write, yields null.
                default:
                    return null;
            }
        }

        private RecyclerView.ViewHolder CreateViewHolder(ViewGroup parent, int position)
        {
            // Inflated against parent without attaching, so the cell gets the parent's layout
            // params while the RecyclerView adds it itself.
            return new AuctionCentreSaleCellViewHolder(LayoutInflater.Inflate(Resource.Layout.recyclerview_cell_auction_centre_sale, parent, false));
        }

        /// <summary>
        /// The cast holds because CreateViewHolder only creates AuctionCentreSaleCellViewHolder
        /// instances.
        /// </summary>
        private void BindViewHolder(RecyclerView.ViewHolder viewHolder, AuctionCentreSaleCellViewModel viewModel, int position)
        {
            (viewHolder as AuctionCentreSaleCellViewHolder).Bind(viewModel);
        }
    }
}
