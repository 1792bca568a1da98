/*
 * Shows a postcode search form inside the address-book bottom sheet and lets the user pick one of
 * the returned addresses from a list. OnCreate reads the Input back from the fragment arguments
 * and gets the view model through a factory. OnCreateView builds the address list and then calls
 * SetBindings, which links view model properties and commands to the widgets. The fragment serves
 * as the view model's navigation service only between OnStart and OnStop, and both dismiss calls
 * go to the parent AddressBookFragment. Bindings and command hooks are collected in lists so
 * OnDestroyView can detach them.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Deliveries;
using Android.Content;
using AndroidX.RecyclerView.Widget;
using Color = Android.Graphics.Color;
using RenleMex.BuyerApp.Droid.Views;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;
using static RenleMex.BuyerApp.Core.ViewModels.Deliveries.AddressBookViewModel;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Fragments.Deliveries
{
	public class AddAddressFragment : AndroidX.Fragment.App.Fragment, AddAddressViewModel.INavigationService
	{
		/// <summary>
		/// Bundle key shared by NewInstance, which writes the serialized Input, and OnCreate, which
		/// reads it back.
		/// </summary>
		const string InputKey = "AddAddressInputKey";

		/// <summary>
		/// The input goes into the arguments as JSON instead of a field, so it is still there when
		/// Android recreates the fragment through its no-argument constructor.
		/// </summary>
		public static AddAddressFragment NewInstance(Input input)
		{
			var fragment = new AddAddressFragment {
				Arguments = new Bundle()
			};

			fragment.Arguments.PutAsSerializedJson(InputKey, input);

			return fragment;
		}

		/// <summary>
		/// Filled by SetBindings and emptied of live bindings in OnDestroyView.
		/// </summary>
		private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();
		private readonly List<Core.Helpers.EventToCommandInfo> _eventToCommandInfo = new List<Core.Helpers.EventToCommandInfo>();

		private TextView _titleTextView;
		private TextView _postCodeLabelTextView;
		private ErrorStateRelativeLayout _postCodeLayout;
		private EditText _postCodeEditText;
		private ViewGroup _addressesLayout;
		private TextView _selectAddressLabelTextView;
		private RecyclerView _addressRecyclerView;
		private ObservingPlainRecyclerViewAdapter<DeliveryAddressViewModel> _addAddressRecyclerViewAdapter;
		private TextView _refreshButton;
		private ViewGroup _errorLayout;
		private TextView _errorTitle;
		private TextView _errorText;
		private TextView _retryButton;
		private Button _addAddressButton;
		private Button _backButton;

		AddAddressViewModel _viewModel;

		/// <summary>
		/// Called by the view model through its navigation service. If the parent is not an
		/// AddressBookFragment, the cast gives null and nothing happens. Otherwise the parent hands
		/// the result to its own view model.
		/// </summary>
		public void DismissWithAddress(AddressResult addressResult)
		{
			(ParentFragment as AddressBookFragment)?.OnAddressSelected(addressResult);
		}

		/// <summary>
		/// The parent either closes the whole sheet or pops this form off its back stack, depending
		/// on why the sheet was opened.
		/// </summary>
		public void Dismiss()
		{
			(ParentFragment as AddressBookFragment).CancelAddAddress();
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// This has to run before the view model is created, because the factory lambda
			// captures this input.
			var input = Arguments.GetFromSerializedJson<Input>(InputKey);

			_viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateAddAddressViewModel(input));
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The layout is inflated with no parent, so the container passed in is not used.
			var view = View.Inflate(Context, Resource.Layout.layout_new_address_bottom_sheet, null);

			_addressesLayout = view.FindViewById<ViewGroup>(Resource.Id.addressesLayout);

			_addressRecyclerView = view.FindViewById<RecyclerView>(Resource.Id.addressesRecyclerView);
			// The adapter observes the view model's Addresses collection and builds its cells with
			// the two callbacks at the end of this class.
			_addAddressRecyclerViewAdapter = _viewModel.Addresses.GetRecyclerViewAdapter(CreateAddressCellViewHolder, BindAddressCellViewHolder);
			_addAddressRecyclerViewAdapter.ShouldClearSelectionInstantly = false;
			_addressRecyclerView.SetAdapter(_addAddressRecyclerViewAdapter);
			_addressRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
			_addressRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

			_titleTextView = view.FindViewById<TextView>(Resource.Id.newAddressTitleTextView);

			_postCodeLabelTextView = view.FindViewById<TextView>(Resource.Id.postCodeLabelTextView);
			_postCodeLayout = view.FindViewById<ErrorStateRelativeLayout>(Resource.Id.postCodeLayout);
			_postCodeEditText = view.FindViewById<EditText>(Resource.Id.postCodeEditText);

			_selectAddressLabelTextView = view.FindViewById<TextView>(Resource.Id.selectAddressLabelTextView);

			_refreshButton = view.FindViewById<TextView>(Resource.Id.refreshButton);

			_addAddressButton = view.FindViewById<Button>(Resource.Id.addAddressButton);
			_backButton = view.FindViewById<Button>(Resource.Id.backButton);

			_errorLayout = view.FindViewById<ViewGroup>(Resource.Id.errorLayout);
			_errorTitle = view.FindViewById<TextView>(Resource.Id.errorTitle);
			_errorText = view.FindViewById<TextView>(Resource.Id.errorText);
			_retryButton = view.FindViewById<TextView>(Resource.Id.tryAgainButton);

			// This must come after every FindViewById and after the adapter is created, because
			// SetBindings reads all of these fields.
			SetBindings();

			// Pressing the keyboard's search key runs the same search command as the form.
			_postCodeEditText.EditorAction += OnEnterKeyPressed;

			return view;
		}

		public override void OnStart()
		{
			base.OnStart();
			// Because the service is set only while the fragment is started, any navigation the
			// view model tries while the fragment is stopped finds no service.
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

			// These bindings point at views that are about to be discarded. The next OnCreateView
			// finds new views and builds a fresh set through SetBindings.
			_eventToCommandInfo.DetachAll();
			_bindings.DetachAll();
		}

		private void OnEnterKeyPressed(object sender, TextView.EditorActionEventArgs e)
		{
			// Only the Search IME action starts a search; the fragment does nothing with Done,
			// Next or other actions.
			if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
			{
				_viewModel.SearchPostcodeCommand.Execute(null);

				// The keyboard is closed after searching, so the result list underneath can be
				// seen.
				var imm = (Android.Views.InputMethods.InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				imm.HideSoftInputFromWindow(_postCodeEditText.WindowToken, 0);
			}
		}

		private void SetBindings()
		{
			// These titles are copied once and are not bound, so later changes in the view model
			// do not reach them.
			_titleTextView.Text = _viewModel.Title;
			_postCodeLabelTextView.Text = _viewModel.PostcodeTitle;
			_selectAddressLabelTextView.Text = _viewModel.SelectAddressTitle;

			// In both labels, the part matching the mandatory-symbol placeholder is coloured grey.
			_postCodeLabelTextView.ColorSubstring(_viewModel.MandatorySymbolPlaceholder, Resource.Color.colorColdGrey);
			_selectAddressLabelTextView.ColorSubstring(_viewModel.MandatorySymbolPlaceholder, Resource.Color.colorColdGrey);

			_refreshButton.Text = _viewModel.RefreshButtonTitle;
			_backButton.Text = _viewModel.BackButtonTitle;
			_retryButton.Text = _viewModel.TryAgainButtonTitle;

			// The binding is two-way: typing updates Postcode, and a change to Postcode in the
			// view model rewrites the field.
			_bindings.Add(this.SetBinding(() => _postCodeEditText.Text, () => _viewModel.Postcode, GalaSoft.MvvmLight.Helpers.BindingMode.TwoWay));
			_bindings.Add(this.SetBinding(() => _viewModel.ErrorTitle, () => _errorTitle.Text));
			_bindings.Add(this.SetBinding(() => _viewModel.ErrorText, () => _errorText.Text));
			// The address section uses the invisible converter, while the refresh, error and retry
			// views below use the gone converter.
			_bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayAddressSection, () => _addressesLayout.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityInvisibleConverter));
			_bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayRefresh, () => _refreshButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
			_bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayErrorView, () => _errorLayout.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
			_bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayTryAgain, () => _retryButton.Visibility).ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));
			// The same flag that shows the error layout also puts the postcode field into its
			// error state.
			_bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayErrorView, () => _postCodeLayout.HasError));
			_bindings.Add(this.SetBinding(() => _viewModel.AddAddressButtonTitle, () => _addAddressButton.Text));

			// This binding runs from the adapter to the view model: a tapped cell becomes the
			// SelectedAddress.
			_bindings.Add(this.SetBinding(() => _addAddressRecyclerViewAdapter.SelectedItem, () => _viewModel.SelectedAddress));

			// The TextView buttons are wired with a click command and the Button widgets with
			// SetDetachableCommand. Each result is kept so it can be detached later.
			_eventToCommandInfo.Add(_refreshButton.SetDetachableClickCommand(_viewModel.RefreshCommand));
			_eventToCommandInfo.Add(_addAddressButton.SetDetachableCommand(_viewModel.AddNewAddressCommand));
			_eventToCommandInfo.Add(_backButton.SetDetachableCommand(_viewModel.BackCommand));
			_eventToCommandInfo.Add(_retryButton.SetDetachableClickCommand(_viewModel.RetryCommand));
		}

		private RecyclerView.ViewHolder CreateAddressCellViewHolder(ViewGroup parent, int viewType)
		{
			// The parent is passed so the cell gets the right layout params, and attachToRoot is
			// false because RecyclerView attaches the cell itself.
			return new DeliveryAddressViewHolder(LayoutInflater.Inflate(Resource.Layout.layout_delivery_address_cell, parent, false));
		}

		/// <summary>
		/// The cast relies on every holder coming from CreateAddressCellViewHolder.
		/// </summary>
		private void BindAddressCellViewHolder(RecyclerView.ViewHolder viewHolder, DeliveryAddressViewModel viewModel, int viewType)
		{
			(viewHolder as DeliveryAddressViewHolder).Bind(viewModel);
		}
	}
}
