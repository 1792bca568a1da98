/*
 * Shows the deliveries home screen inside a navigation parent. OnCreate gets the view model from
 * DependencyLocator. OnCreateView then adds one row per delivery entry and copies the view model's
 * texts into the header and footer. Between OnStart and OnStop the fragment is the view model's
 * navigation service, so the view model's navigation requests become presentations on
 * NavigationParent.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.Deliveries;
using AndroidX.Fragment.App;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
    public class DeliveriesHomeFragment : NavigationChildFragment, DeliveriesViewModel.INavigationService
    {
        private TextView _deliveriesHeaderText;
        private LinearLayout _deliveryEntriesLayout;
        /// <summary>
        /// Collects the handle returned when the footer button's click is tied to its command.
        /// </summary>
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private TextView _deliveriesFooterTitle;
        private TextView _deliveriesFooterText;
        private TextView _deliveriesFooterButton;
        private DeliveriesViewModel _viewModel;

        public static DeliveriesHomeFragment NewInstance() => new DeliveriesHomeFragment();

        /// <summary>
        /// Builds the vehicles screen from the given input and pushes it onto the navigation
        /// parent; with no parent the call does nothing.
        /// </summary>
        public void NavigateToDeliveryVehicles(DeliveryVehiclesViewModel.Input input)
        {
            var fragment = DeliveryVehiclesFragment.NewInstance(input);
            NavigationParent?.PresentFragment(fragment);
        }

        /// <summary>
        /// Pops back to the root before presenting purchases, so purchases sits directly above the
        /// root and not above the deliveries screens.
        /// </summary>
        public void NavigateToPurchases()
        {
            NavigationParent.PopToRoot();
            NavigationParent.PresentFragment(PurchasesFragment.NewInstance());
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateDeliveriesViewModel) as DeliveriesViewModel;
        }

        public override void OnStart()
        {
            base.OnStart();
            // The navigation service is set only while the fragment is started and cleared again
            // in OnStop, so the view model holds no reference to this fragment while it is
            // stopped.
            _viewModel.ViewWillAppear();
            _viewModel.NavigationService = this;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_deliveries_home, container, false);
            _deliveriesHeaderText = view.FindViewById<TextView>(Resource.Id.deliveriesHeaderText);
            _deliveryEntriesLayout = view.FindViewById<LinearLayout>(Resource.Id.deliveryEntriesLayout);
            _deliveriesFooterTitle = view.FindViewById<TextView>(Resource.Id.deliveriesFooterTitle);
            _deliveriesFooterText = view.FindViewById<TextView>(Resource.Id.deliveriesFooterText);
            _deliveriesFooterButton = view.FindViewById<TextView>(Resource.Id.deliveriesFooterButton);

            CreateDeliveryEntries();
            SetBindings();
            return view;
        }

        /// <summary>
        /// Adds one DeliveryEntryViewHolder per entry in list order, each created with the entries
        /// layout as parent and then added to it. Three entries give three rows, and an empty list
        /// gives none. It relies on OnCreate having already set the view model.
        /// </summary>
        private void CreateDeliveryEntries()
        {
            for (int i = 0; i < _viewModel.DeliveryEntries.Count; i++)
            {
                var deliveryEntryHolder = new DeliveryEntryViewHolder(_deliveryEntriesLayout);
                _deliveryEntriesLayout.AddView(deliveryEntryHolder.RootView);
                deliveryEntryHolder.Bind(_viewModel.DeliveryEntries[i]);
            }
        }

        /// <summary>
        /// Copies each text once, and nothing here observes the view model afterwards. The header
        /// link is added after the header text is assigned on the same view.
        /// </summary>
        private void SetBindings()
        {
            Title = _viewModel.Title;
            _deliveriesHeaderText.Text = _viewModel.DeliveriesHeaderText;
            _deliveriesHeaderText.AddBoldUnderlineLink(_viewModel.DeliveriesHeaderLinkPlaceholder, _viewModel.DeliveriesHeaderLink);

            _deliveriesFooterTitle.Text = _viewModel.FooterTitle;
            _deliveriesFooterText.Text = _viewModel.FooterText;
            _deliveriesFooterButton.Text = _viewModel.FooterButtonTitle;
            _eventToCommandInfo.Add(_deliveriesFooterButton.SetDetachableClickCommand(_viewModel.FooterButtonTappedCommand));
        }
    }
}
