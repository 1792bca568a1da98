/*
 * Address picker that serializes its Input into the fragment arguments and, in OnCreate, reads it
 * back to get or create the view model. OnCreateView builds the address list, and SetBindings ties
 * the adapter's selected row to the view model's SelectedAddress and the three buttons to view
 * model commands. The view model reaches this fragment through its navigation service only while
 * the fragment is started. Each navigation method forwards to the parent fragment when that
 * fragment implements ISelectAddressFragmentListener. Bindings and command hookups are collected
 * in two lists and detached in OnDestroyView.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Deliveries;
using GalaSoft.MvvmLight.Helpers;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.AddressBookViewModel;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.SelectAddressViewModel;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
    /// <summary>
    /// Address picker that reports its outcome to the parent fragment through
    /// ISelectAddressFragmentListener.
    /// </summary>
    public class SelectAddressFragment : Fragment, SelectAddressViewModel.INavigationService
    {
        /// <summary>
        /// Bundle key under which NewInstance stores the serialized Input for OnCreate.
        /// </summary>
        private const string SelectAddressInputKey = "SelectAddressInput";

        /// <summary>
        /// Filled by SetBindings each time a view is created; every entry stays attached until
        /// OnDestroyView detaches it.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        /// <summary>
        /// Kept after OnCreate because NavigateToAddAddress passes the same input on to the
        /// listener.
        /// </summary>
        private Input _input;
        private SelectAddressViewModel _viewModel;

        #region View Attributes
        private RecyclerView _selectAddressRecyclerView;
        /// <summary>
        /// Wraps the view model's Addresses collection; its SelectedItem is the source of the
        /// SelectedAddress binding.
        /// </summary>
        private ObservingPlainRecyclerViewAdapter<DeliveryAddressViewModel> _selectAddressRecyclerViewAdapter;

        private TextView _titleTextview;
        private TextView _addAddressButton;
        private Button _confirmButton;
        private Button _cancelButton;
        #endregion

        /// <summary>
        /// Create the fragment through this factory, because OnCreate reads Input only from
        /// Arguments and nothing else sets it.
        /// </summary>
        public static SelectAddressFragment NewInstance(Input input)
        {
            var arguments = new Bundle();
            arguments.PutAsSerializedJson(SelectAddressInputKey, input);

            return new SelectAddressFragment { Arguments = arguments };
        }

        /// <summary>
        /// If the parent fragment is missing or does not implement the listener, the
        /// null-conditional call drops the request silently, and the same holds for the two methods
        /// below.
        /// </summary>
        public void NavigateToAddAddress()
        {
            (ParentFragment as ISelectAddressFragmentListener)?.OnAddNewAddressTapped(_input);
        }

        public void DismissWithAddress(AddressResult addressResult)
        {
            (ParentFragment as ISelectAddressFragmentListener)?.OnAddressSelected(addressResult);
        }

        /// <summary>
        /// Only the listener is told; this fragment does not remove itself, so the parent must do
        /// that.
        /// </summary>
        public void Dismiss()
        {
            (ParentFragment as ISelectAddressFragmentListener)?.OnSelectAddressCanceled();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _input = Arguments.GetFromSerializedJson<Input>(SelectAddressInputKey);
            // The factory only runs when the provider holds no view model yet, for example on
            // first creation.
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateSelectAddressViewModel(_input));
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with a null parent, so the container's layout params are not applied to the
            // root view, and the container argument goes unused.
            var view = View.Inflate(Context, Resource.Layout.select_address_fragment, null);

            _selectAddressRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.select_address_recyclerview);
            _selectAddressRecyclerViewAdapter = _viewModel.Addresses.GetRecyclerViewAdapter<DeliveryAddressViewModel>(
                CreateAddressCellViewHolder, BindAddressCellViewHolder);
            // Keeps the tapped row selected, so the selection stays visible until it is confirmed.
            _selectAddressRecyclerViewAdapter.ShouldClearSelectionInstantly = false;
            _selectAddressRecyclerView.SetAdapter(_selectAddressRecyclerViewAdapter);
            // The layout manager is set after the adapter here; RecyclerView allows either order.
            _selectAddressRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
            _selectAddressRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            _titleTextview = view.FindViewById<TextView>(Resource.Id.title_textview);
            _addAddressButton = view.FindViewById<TextView>(Resource.Id.add_address_button);
            _confirmButton = view.FindViewById<Button>(Resource.Id.confirm_button);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);

            SetBindings();

            return view;
        }

        public override void OnStart()
        {
            base.OnStart();

            // Assigned only from OnStart to OnStop, so a stopped fragment never forwards view
            // model navigation to its parent.
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Bindings and command handlers are detached with the view, so recreated views do not
            // stack duplicate handlers.
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();
        }

        private void SetBindings()
        {
            // The adapter selection flows into SelectedAddress, which the confirm command
            // presumably reads.
            _bindings.Add(this.SetBinding(() => _selectAddressRecyclerViewAdapter.SelectedItem, () => _viewModel.SelectedAddress));
            // These labels are copied once rather than bound, so later changes to the view model's
            // texts show only after the view is recreated.
            _titleTextview.Text = _viewModel.Title;
            _addAddressButton.Text = _viewModel.AddNewAddressButtonTitle;
            _confirmButton.Text = _viewModel.ConfirmButtonText;
            _cancelButton.Text = _viewModel.CancelButtonText;

            // Each hookup is stored so that OnDestroyView can detach it from the old views.
            _eventToCommandInfo.Add(_addAddressButton.SetDetachableClickCommand(_viewModel.AddAddressCommand));
            _eventToCommandInfo.Add(_confirmButton.SetDetachableCommand(_viewModel.ConfirmAddressCommand));
            _eventToCommandInfo.Add(_cancelButton.SetDetachableCommand(_viewModel.BackCommand));
        }

        private RecyclerView.ViewHolder CreateAddressCellViewHolder(ViewGroup parent, int viewType)
        {
            var view = LayoutInflater.Inflate(Resource.Layout.delivery_address_cell, parent, false);
            return new DeliveryAddressViewHolder(view);
        }

        /// <summary>
        /// Only the cell's own view model is used; the third argument is ignored.
        /// </summary>
        private void BindAddressCellViewHolder(RecyclerView.ViewHolder viewHolder, DeliveryAddressViewModel viewModel, int viewType)
        {
            (viewHolder as DeliveryAddressViewHolder).Bind(viewModel);
        }

        /// <summary>
        /// The parent fragment implements this to receive the picker's outcome: a request to add an
        /// address, a chosen address, or a cancel. Each call carries the data that the parent needs
        /// next.
        /// </summary>
        public interface ISelectAddressFragmentListener
        {
            void OnAddNewAddressTapped(Input input);
            void OnAddressSelected(AddressResult addressResult);
            void OnSelectAddressCanceled();
        }
    }
}
