/*
 * Shows a list of bid menu options and turns a tapped option into a command on the view model,
 * which decides where to go next. The view model is obtained in OnCreate, and OnCreateView builds
 * the list adapter from its BidOptions collection. A binding on the adapter's SelectedItem then
 * forwards each tap. The view model can call back into this fragment's INavigationService methods
 * only while the fragment is started, because OnStart hands it this fragment and OnStop clears it.
 */
using AndroidX.RecyclerView.Widget;
using Android.OS;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.ProxyBids;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.ProxyBids;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Bids;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;
using static RenleMex.BuyerApp.Core.ViewModels.RalteMex.BidsMenuViewModel;

namespace RenleMex.BuyerApp.Droid.Fragments.Bids
{
    public class BidsMenuFragment : NavigationChildFragment, INavigationService
    {
        public static BidsMenuFragment NewInstance() => new BidsMenuFragment();

        /// <summary>
        /// Both navigation methods push the next screen through the parent navigation fragment.
        /// Because of the null-conditional call, nothing happens when this fragment has no
        /// NavigationParent.
        /// </summary>
        public void NavigateToProxyBids(ProxyBidsViewModel.Input input) => NavigationParent?.PresentFragment(ProxyBidsFragment.NewInstance(input), null);
        public void NavigateToProvisionalBids() => NavigationParent?.PresentFragment(ProvisionalBidsFragment.NewInstance(), null);

        private BidsMenuViewModel _viewModel;

        private RecyclerView _recyclerView;
        private TextView _footerTitleTextView;
        private TextView _footerDetailsTextView;

        private List<Binding> _bindings = new();

        private ObservingPlainRecyclerViewAdapter<BidsMenuOptionCellViewModel> _recyclerViewAdapter;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateBidsMenuViewModel);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_bids_menu, null);

            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _footerTitleTextView = view.FindViewById<TextView>(Resource.Id.footerTitleTextView);
            _footerDetailsTextView = view.FindViewById<TextView>(Resource.Id.footerDetailsTextView);

            // The adapter reads from the view model's BidOptions collection. The two callbacks
            // create a holder from cell_menu and bind each option to it.
            _recyclerViewAdapter = _viewModel.BidOptions.GetRecyclerViewAdapter(CreateBidOptionViewModel, BindBidOptionViewModel);
            _recyclerView.SetAdapter(_recyclerViewAdapter);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(Context));

            SetBindings();

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        /// <summary>
        /// Passing parent gives the cell the RecyclerView's layout parameters. Passing false leaves
        /// attaching the holder's view to the RecyclerView itself.
        /// </summary>
        private RecyclerView.ViewHolder CreateBidOptionViewModel(ViewGroup parent, int viewType) => new BidsMenuOptionViewHolder(LayoutInflater.Inflate(Resource.Layout.cell_menu, parent, false));

        private void BindBidOptionViewModel(RecyclerView.ViewHolder viewHolder, BidsMenuOptionCellViewModel viewModel, int position) => (viewHolder as BidsMenuOptionViewHolder).Bind(viewModel);

        private void SetBindings()
        {
            Title = _viewModel.Title;
            _footerTitleTextView.Text = _viewModel.FooterTitle;
            _footerDetailsTextView.Text = _viewModel.FooterDetails;

            // Each change of the adapter's SelectedItem calls OnItemTapped, including a change
            // back to null.
            _bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem).WhenSourceChanges(OnItemTapped));
        }

        private void OnItemTapped()
        {
            // A null selection carries no option to act on, so it is ignored rather than passed to
            // ItemClickCommand.
            if (_recyclerViewAdapter.SelectedItem == null) return;

            _viewModel.ItemClickCommand.Execute(_recyclerViewAdapter.SelectedItem);
        }
    }
}
