/*
 * Shows a vehicle's HPI spec check: a header, a rating, base, optional and total prices with VAT
 * labels, one row per option, and a footer with a terms link. NewInstance puts the input into the
 * fragment arguments as JSON. OnCreate reads it back onto a view model taken from
 * ViewModelProviders, and OnCreateView copies the view-model strings into the views. Between
 * OnStart and OnStop the fragment is the view model's navigation service, so the view model can
 * call NavigateToHpiRatings. The ratings-button click command is kept so OnDestroyView can detach
 * it.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using System.Collections.Generic;


namespace RenleMex.BuyerApp.Droid.Fragments.VehicleDetails
{
    public class VehicleHpiSpecCheckFragment : NavigationChildFragment, VehicleHpiSpecDetailsViewModel.INavigationService
    {
        #region Fields

        /// <summary>
        /// NewInstance writes the serialized HpiInput under this key and OnCreate reads it back, so
        /// both must use the same key.
        /// </summary>
        const string ViewInputKey = "VehicleDetailsHpiInput";

        TextView _hpiDetailsHeaderInfo;
        TextView _hpiDetailsRating;
        TextView _hpiRatingsButton;
        TextView _hpiDetailsBasePriceLabel;
        TextView _hpiDetailsBasePrice;
        TextView _hpiDetailsBasePriceVat;
        TextView _hpiDetailsOptionalEquipmentPriceLabel;
        TextView _hpiDetailsOptionalEquipmentPrice;
        TextView _hpiDetailsOptionalEquipmentPriceVat;
        ViewGroup _hpiDetailsOptionsLayout;
        TextView _hpiDetailsTotalPriceLabel;
        TextView _hpiDetailsTotalPrice;
        TextView _hpiDetailsTotalPriceVat;
        TextView _hpiDetailsFooterInfo;

        VehicleHpiSpecDetailsViewModel _viewModel;

        /// <summary>
        /// Holds the click-command hookups made in SetBindings, which OnDestroyView detaches, so an
        /// old button's handler does not outlive its view.
        /// </summary>
        readonly List<EventToCommandInfo> _eventToCommandInfo = new();

        #endregion Fields

        #region Constructors

        #endregion Constructors

        #region Static Methods

        /// <summary>
        /// The input is kept in Arguments rather than a field. When the system recreates a fragment
        /// it does so from its arguments through the parameterless constructor, so the input
        /// survives.
        /// </summary>
        public static VehicleHpiSpecCheckFragment NewInstance(HpiInput input)
        {
            var fragment = new VehicleHpiSpecCheckFragment();
            var arguments = new Bundle();

            arguments.PutAsSerializedJson(ViewInputKey, input);
            fragment.Arguments = arguments;

            return fragment;
        }

        #endregion Static Methods

        #region Methods

        /// <summary>
        /// Reached through the INavigationService interface. It shows a new rating-options dialog
        /// on the parent fragment manager, tagged with the dialog's class name.
        /// </summary>
        public void NavigateToHpiRatings()
        {
            new HPISpecCheckOptionsRatingFragment().Show(ParentFragmentManager, "HPISpecCheckOptionsRatingFragment");
        }

        #endregion Methods

        #region Lifecycle

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // ViewModelProviders returns the same view model for this fragment across
            // configuration changes and calls the factory delegate only when none exists yet.
            _viewModel = ViewModelProviders.Of(this)
                                           .Get(DependencyLocator.Current.CreateVehicleDetailsHpiSpecViewModel);

            // Input is assigned on every OnCreate, including after recreation, from the arguments
            // bundle.
            _viewModel.Input = Arguments.GetFromSerializedJson<HpiInput>(ViewInputKey);
        }

        public override void OnStart()
        {
            base.OnStart();

            // The service is set only while the fragment is started and cleared in OnStop, so the
            // view model cannot navigate through a stopped fragment. It is set before
            // ViewWillAppear so any call back during that method finds the fragment.
            _viewModel.NavigationService = this;
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        /// <summary>
        /// Values are copied once here and no observers are set. The text therefore shows the view
        /// model as it is now, and OnCreateView runs before OnStart and its ViewWillAppear call.
        /// </summary>
        public override View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState)
        {
            var rootView = inflater.Inflate(Resource.Layout.fragment_vehicle_details_hpi, container, false)!;

            _hpiDetailsHeaderInfo = rootView.FindViewById<TextView>(Resource.Id.hpi_details_header_info)!;
            _hpiDetailsRating = rootView.FindViewById<TextView>(Resource.Id.hpi_details_rating)!;
            _hpiRatingsButton = rootView.FindViewById<TextView>(Resource.Id.hpi_ratings_button)!;
            _hpiDetailsBasePriceLabel = rootView.FindViewById<TextView>(Resource.Id.hpi_details_base_price_label)!;
            _hpiDetailsBasePrice = rootView.FindViewById<TextView>(Resource.Id.hpi_details_base_price)!;
            _hpiDetailsBasePriceVat = rootView.FindViewById<TextView>(Resource.Id.hpi_details_base_price_vat)!;
            _hpiDetailsOptionalEquipmentPriceLabel = rootView.FindViewById<TextView>(Resource.Id.hpi_details_optional_equipment_price_label)!;
            _hpiDetailsOptionalEquipmentPrice = rootView.FindViewById<TextView>(Resource.Id.hpi_details_optional_equipment_price)!;
            _hpiDetailsOptionalEquipmentPriceVat = rootView.FindViewById<TextView>(Resource.Id.hpi_details_optional_equipment_price_vat)!;
            _hpiDetailsOptionsLayout = rootView.FindViewById<ViewGroup>(Resource.Id.hpi_details_options_layout)!;
            _hpiDetailsTotalPriceLabel = rootView.FindViewById<TextView>(Resource.Id.hpi_details_total_price_label)!;
            _hpiDetailsTotalPrice = rootView.FindViewById<TextView>(Resource.Id.hpi_details_total_price)!;
            _hpiDetailsTotalPriceVat = rootView.FindViewById<TextView>(Resource.Id.hpi_details_total_price_vat)!;
            _hpiDetailsFooterInfo = rootView.FindViewById<TextView>(Resource.Id.hpi_details_footer_info)!;

            // Both calls read _viewModel, which is already set because OnCreate runs before
            // OnCreateView.
            CreateHpiOptions();
            SetBindings();

            return rootView;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();

            // Pairs with the command hookup added in SetBindings on each view creation.
            _eventToCommandInfo.DetachAll();
        }

        #endregion Lifecycle

        #region Others

        /// <summary>
        /// Adds one inflated option cell per OptionsList entry to the options container, in list
        /// order, and binds it to that entry. An empty list leaves the container empty. Each call
        /// appends cells, so it relies on the fresh layout OnCreateView inflates.
        /// </summary>
        void CreateHpiOptions()
        {
            for (int i = 0; i < _viewModel.OptionsList.Count; i++)
            {
                var hpiOptionCellViewHolder = new HpiOptionCellViewHolder(_hpiDetailsOptionsLayout);

                _hpiDetailsOptionsLayout.AddView(hpiOptionCellViewHolder.RootView);
                hpiOptionCellViewHolder.Bind(_viewModel.OptionsList[i]);
            }
        }

        void SetBindings()
        {
            Title = _viewModel.HpiDetailsTitle;

            _hpiDetailsHeaderInfo.Text = _viewModel.HpiDetailsHeaderInfo;
            _hpiDetailsRating.Text = _viewModel.HpiRatingValue;
            _hpiRatingsButton.Text = _viewModel.HpiRatingsButtonTitle;
            // The whole button title is passed as the substring, so the full text is underlined.
            _hpiRatingsButton.UnderlineSubstring(_viewModel.HpiRatingsButtonTitle);

            _hpiDetailsBasePriceLabel.Text = _viewModel.HpiDetailsVehicleBasePriceLabel;
            _hpiDetailsOptionalEquipmentPriceLabel.Text = _viewModel.HpiDetailsOptionalEquipmentLabel;
            _hpiDetailsTotalPriceLabel.Text = _viewModel.HpiDetailsTotalPriceLabel;

            _hpiDetailsBasePrice.Text = _viewModel.HpiDetailsVehicleBasePrice;
            _hpiDetailsOptionalEquipmentPrice.Text = _viewModel.HpiDetailsVehicleOptionalEquipmentPrice;
            _hpiDetailsTotalPrice.Text = _viewModel.HpiDetailsVehicleTotalPrice;

            // All three prices show the same VAT-included label text.
            _hpiDetailsBasePriceVat.Text = _viewModel.HpiDetailsVatIncludedLabel;
            _hpiDetailsOptionalEquipmentPriceVat.Text = _viewModel.HpiDetailsVatIncludedLabel;
            _hpiDetailsTotalPriceVat.Text = _viewModel.HpiDetailsVatIncludedLabel;

            _hpiDetailsFooterInfo.Text = _viewModel.HpiDetailsFooterInfo;
            // The footer text is set first, because AddUnderlineLink is given the placeholder that
            // appears in that text, the terms URL and the secondary colour.
            _hpiDetailsFooterInfo.AddUnderlineLink(_viewModel.HpiDetailsTermsAndConditionsLinkPlaceholder, _viewModel.HpiDetailsTermsAndConditionsLinkUrl, Resource.Color.secondary);

            // The returned info is stored so OnDestroyView can detach the command from this
            // button.
            _eventToCommandInfo.Add(_hpiRatingsButton.SetDetachableClickCommand(_viewModel.HpiRatingsButtonTappedCommand));
        }

        #endregion Others
    }
}
