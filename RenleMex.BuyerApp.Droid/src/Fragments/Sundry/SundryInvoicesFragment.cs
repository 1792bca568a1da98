/*
 * Shows a tabbed, paginated list of sundry invoices with a total due, a search field with its own
 * result overlay, and a sort dialog, all driven by a SundryInvoicesViewModel. OnCreate builds the
 * view model from a JSON-serialized Input in the arguments, OnCreateView finds the views and wires
 * the list adapter and bindings, and OnDestroyView detaches them again. The fragment serves as the
 * view model's navigation service only between OnStart and OnStop. A sort choice comes back as a
 * fragment result and is written to SortOptionKey. Binding the last cell asks the view model for
 * the next page, while one shared footer holder shows progress or a retry button.
 */
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.Lifecycle;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Core.ViewModels.Sundry;
using RenleMex.BuyerApp.Core.Views;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using RenleMex.BuyerApp.Droid.ViewHolders.Sundry;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System;

namespace RenleMex.BuyerApp.Droid.Fragments.Sundry
{
	public class SundryInvoicesFragment : NavigationChildFragment, SundryInvoicesViewModel.INavigationService, IFragmentResultListener
	{
		/// <summary>
		/// Bundle key shared by NewInstance, which writes the serialized Input, and OnCreate, which
		/// reads it back; the two must use the same key.
		/// </summary>
		private const string InputKey = "sundryInput";
		private LoadingView _searchLoadingView;
		private ErrorView _searchErrorView;
		private NoContentView _searchNoContentView;
		private ViewGroup _searchOverlay;
		private ViewAnimator _viewAnimator;
		private LoadingView _listLoadingView;
		private NewDesignErrorView _listErrorView;
		private NoContentView _listNoContentView;
		private ImageButton _backButton;
		private ImageButton _sortButton;
		private ImageButton _searchButton;
		private ViewGroup _searchEditLayout;
		private ImageButton _clearButton;
		private ImageView _searchEditIcon;
		private EditText _searchEditText;
		private TextView _titleTextView;
		private TextView _totalDueValue;
		private TextView _totalDueLabel;
		private RecyclerView _invoicesRecyclerView;
		private ObservingPlainRecyclerViewAdapter<SundryInvoiceCellViewModel> _recyclerViewAdapter;
		/// <summary>
		/// One footer holder, built once in OnCreateView and returned by CreateFooter every time,
		/// so its error state and animation are kept between adapter rebuilds.
		/// </summary>
		private LoadingMoreFooterViewHolder _footerViewHolder;
		private ConfigurableTabView _tabLayout;
		private SundryInvoicesViewModel _viewModel;
		/// <summary>
		/// Every binding and command hookup is kept in one of these lists so OnDestroyView can
		/// detach it; the view model comes from ViewModelProviders and can outlive the view, so a
		/// later view would otherwise leave the old views bound.
		/// </summary>
		private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();
		private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _twoWayBindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();
		private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

		/// <summary>
		/// The Input travels as JSON inside the arguments bundle, so OnCreate can read it again
		/// whenever the fragment is created from those arguments.
		/// </summary>
		public static SundryInvoicesFragment NewInstance(SundryInvoicesViewModel.Input input)
		{
			var bundle = new Bundle();
			bundle.PutAsSerializedJson(InputKey, input);

			return new SundryInvoicesFragment
			{
				Arguments = bundle
			};
		}

		public void NavigateToInvoiceDetails(SundryInvoiceDetailsViewModel.Input input)
		{
			NavigationParent.PresentFragment(SundryInvoiceDetailsFragment.NewInstance(input));
		}

		public void NavigateToSortOptions(SundryInvoicesSortViewModel.Input input)
		{
			SundryInvoicesSortFragment.NewInstance(input).Show(ParentFragmentManager, nameof(SundryInvoicesSortFragment));
		}

		public void NavigateToPurchases()
		{
			// Pops to the root first, so purchases is presented on top of the root screen rather
			// than above this one.
			NavigationParent.PopToRoot();
			NavigationParent.PresentFragment(PurchasesFragment.NewInstance());
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Reads the Input stored by NewInstance; the fragment relies on being created through
			// that method.
			var input = Arguments.GetFromSerializedJson<SundryInvoicesViewModel.Input>(InputKey);

			ShouldHideNavigationBar = true;

			// The view model comes from the AndroidX provider scoped to this fragment; the lambda
			// only supplies how to build it.
			_viewModel = ViewModelProviders.Of(this)
							.Get(() => DependencyLocator.Current.CreateSundryInvoicesViewModel(input));

			_viewModel.ViewDidLoad();
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate(2131493067, container, false);

			NavigationBarColorResource = 2131099692;

			IsStatusBarDark = true;

			_searchOverlay = view.FindViewById<ViewGroup>(2131297712);

			_searchLoadingView = view.FindViewById<LoadingView>(2131297659);

			_searchErrorView = view.FindViewById<ErrorView>(2131297657);

			_searchNoContentView = view.FindViewById<NoContentView>(2131297661);

			_viewAnimator = view.FindViewById<ViewAnimator>(2131298126);

			_listLoadingView = view.FindViewById<LoadingView>(2131297233);

			_listErrorView = view.FindViewById<NewDesignErrorView>(2131296939);

			_listNoContentView = view.FindViewById<NoContentView>(2131297379);

			_backButton = view.FindViewById<ImageButton>(2131297823);

			_sortButton = view.FindViewById<ImageButton>(2131297832);

			_searchButton = view.FindViewById<ImageButton>(2131297830);

			_searchEditLayout = view.FindViewById<ViewGroup>(2131296893);

			_searchEditIcon = view.FindViewById<ImageView>(2131296892);

			_searchEditText = view.FindViewById<EditText>(2131296891);

			_clearButton = view.FindViewById<ImageButton>(2131296889);

			_tabLayout = view.FindViewById<ConfigurableTabView>(2131297835);

			_titleTextView = view.FindViewById<TextView>(2131297836);

			_totalDueLabel = view.FindViewById<TextView>(2131297838);
			_totalDueValue = view.FindViewById<TextView>(2131297837);

			_invoicesRecyclerView = view.FindViewById<RecyclerView>(2131297829);
			_invoicesRecyclerView.SetLayoutManager(new LinearLayoutManager(Context));
			// The adapter observes VehicleList and builds and binds cells through the two
			// delegates; footer delegates are added later by SetupFooter.
			_recyclerViewAdapter = _viewModel.VehicleList.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);

			// The footer is inflated once, with the recycler as parent for its layout params but
			// not attached to it.
			var footer = LayoutInflater.Inflate(2131493203, _invoicesRecyclerView, false);
			_footerViewHolder = new LoadingMoreFooterViewHolder(footer)
			{
				ViewBackground = null
			};

			_invoicesRecyclerView.SetAdapter(_recyclerViewAdapter);
			_invoicesRecyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

			// SetBindings must run after every view and the footer holder exist, because it binds
			// to and configures them.
			SetBindings();

			// Listens under the sort fragment's type name, the same key OnFragmentResult checks.
			Activity.SupportFragmentManager.SetFragmentResultListener(nameof(SundryInvoicesSortFragment), this, this);

			_backButton.Click += OnBackButtonTapped;

			_searchEditText.FocusChange += OnEditTextFocusChange;
			_searchEditText.EditorAction += OnEnterKeyPressed;

			return view;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			_bindings.DetachAll();
			_twoWayBindings.DetachAll();
			_eventToCommandInfo.DetachAll();
		}

		public void OnFragmentResult(string key, Bundle bundle)
		{
			// Only a result from the sort dialog that carries "sortOption" is used; any other
			// result leaves the current sort as it is.
			if (key == nameof(SundryInvoicesSortFragment) && bundle.ContainsKey("sortOption"))
			{
				var sortOptionKey = bundle.GetString("sortOption");

				_viewModel.SortOptionKey = sortOptionKey;
			}
		}

		public override void OnStart()
		{
			base.OnStart();

			// The view model can navigate only while the fragment is started; OnStop sets the
			// service back to null.
			_viewModel.NavigationService = this;
			_viewModel.ViewDidAppear();
		}

		public override void OnStop()
		{
			base.OnStop();

			_viewModel.NavigationService = null;
		}

		private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, SundryInvoiceCellViewModel viewModel, int position)
		{
			(viewHolder as SundryInvoiceViewHolder).Bind(viewModel);

			// Pagination trigger: with 20 cells, binding position 19 asks for the next page.
			// Binding that cell again calls this again, so the view model decides whether a load
			// is needed.
			if (position == _viewModel.VehicleList.Count - 1)
			{
				_viewModel.OnListScrolledToBottom();
			}
		}

		private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int type)
		{
			// Every cell uses the same layout, so the view type is ignored.
			var itemView = LayoutInflater.From(parent.Context).Inflate(2131492963, parent, false);

			return new SundryInvoiceViewHolder(itemView);
		}

		private void OnBackButtonTapped(object sender, EventArgs e)
		{
			// Null-conditional, so a tap while no navigation parent is set does nothing.
			NavigationParent?.Pop();
		}

		/// <summary>
		/// Fixed texts and images are set once here; changing state flows through bindings whose
		/// WhenSourceChanges callbacks run each time the source changes.
		/// </summary>
		private void SetBindings()
		{
			_searchLoadingView.ApplyNewDesignSystemTheme();

			_listLoadingView.ApplyNewDesignSystemTheme();
			_listLoadingView.Message = _viewModel.ListLoadingMessage;

			_searchNoContentView.ApplyNewDesignSystemTheme();
			_searchNoContentView.SetImageResource(2131231244);

			_listNoContentView.ApplyNewDesignSystemTheme();
			_listNoContentView.SetImageResource(2131231105);
			_listNoContentView.SetTitle(_viewModel.ListNoContentTitle);
			_listNoContentView.SetActionButtonVisibility(true);
			_listNoContentView.Text = _viewModel.ListNoContentMessage;
			_listNoContentView.ActionButtonText = _viewModel.ListNoContentButtonMessage;

			_searchErrorView.ApplyNewDesignSystemTheme();
			_searchErrorView.SetActionButtonVisibility(false);
			_searchErrorView.SetImage(2131231279);

			_titleTextView.Text = _viewModel.Title;
			_totalDueLabel.Text = _viewModel.TotalDueLabel;
			_searchEditText.Hint = _viewModel.SearchTextPlaceholder;

			_bindings.Add(this.SetBinding(
					() => _viewModel.SearchViewFocused)
				.WhenSourceChanges(OnSearchViewFocusChanged));

			_bindings.Add(this.SetBinding(
					() => _viewModel.SearchViewVisible)
				.WhenSourceChanges(OnSearchViewVisibilityChanged));

			_bindings.Add(this.SetBinding(
					() => _viewModel.SearchViewState.CurrentState)
				.WhenSourceChanges(UpdateSearchOverlay));

			// Two-way, so typing updates FreeTextSearchQuery and a query set by the view model
			// shows in the field; kept in its own list but detached the same way.
			_twoWayBindings.Add(this.SetBinding(
					() => _viewModel.FreeTextSearchQuery,
					() => _searchEditText.Text,
					BindingMode.TwoWay));

			_bindings.Add(this.SetBinding(
					() => _viewModel.HasPaginationError,
					() => _footerViewHolder.HasError));

			// SetupFooter adds the footer while more pages remain and removes it once all invoices
			// are loaded.
			_bindings.Add(this.SetBinding(
					() => _viewModel.HasLoadedAllInvoices)
				.WhenSourceChanges(SetupFooter));

			_bindings.Add(this.SetBinding(
					() => _viewModel.ListViewState.CurrentState)
				.WhenSourceChanges(UpdateListViewState));

			_bindings.Add(this.SetBinding(
					() => _viewModel.TotalDueAmount,
					() => _totalDueValue.Text));

			_footerViewHolder.ErrorText = _viewModel.PaginationErrorLabelText;
			_footerViewHolder.RetryText = _viewModel.PaginationErrorButtonText;

			_tabLayout.Bind(_viewModel.TabList);
			// Tabs are set up by position 0, 1 and 2 after Bind, so these calls follow the order
			// of TabList.
			_tabLayout.ConfigureTab(0, 2131100054, 2131230962, 0, 0);
			_tabLayout.ConfigureTab(1, 2131100056, 2131230963, 2131231261, 2131100055);
			_tabLayout.ConfigureTab(2, 2131100058, 2131230964, 2131231263, 2131100057);

			// Each hookup returns an info object stored for detaching in OnDestroyView.
			_eventToCommandInfo.Add(_searchButton.SetDetachableClickCommand(_viewModel.SearchButtonTappedCommand));
			_eventToCommandInfo.Add(_clearButton.SetDetachableClickCommand(_viewModel.ClearSearchTextCommand));
			_eventToCommandInfo.Add(_sortButton.SetDetachableClickCommand(_viewModel.NavigateToSortOptionsCommand));
			_eventToCommandInfo.Add(_footerViewHolder.SetDetachableRetryCommand(_viewModel.RetryPaginationCommand));
			_eventToCommandInfo.Add(_listErrorView.SetPrimaryDetachableCommand(_viewModel.ErrorPrimaryButtonTappedCommand));
			_eventToCommandInfo.Add(_listErrorView.SetSecondaryDetachableCommand(_viewModel.ErrorSecondaryButtonTappedCommand));
			_eventToCommandInfo.Add(_listNoContentView.SetActionButtonDetachableCommand(_viewModel.NoContentButtonTappedCommand));
		}

		private void UpdateListViewState()
		{
			// Error texts and the secondary button are refreshed on every state change, before the
			// switch, so the error view has current content whenever it is shown.
			_listErrorView.TitleText = _viewModel.ListErrorMessageTitle;
			_listErrorView.MessageText = _viewModel.ListErrorMessageDescription;
			_listErrorView.PrimaryButtonText = _viewModel.ListErrorPrimaryButtonTitle;
			_listErrorView.SecondaryButtonText = _viewModel.ListErrorSecondaryButtonTitle;
			_listErrorView.SetSecondaryButtonVisibility(_viewModel.HasSecondaryErrorButton);

			switch (_viewModel.ListViewState.CurrentState)
			{
				case ViewState.State.Loading:
					// These ids are the same ones OnCreateView used to find the list loading,
					// error and no-content views and the recycler, so each state shows exactly one
					// of them. A state without a case keeps the child already shown.
					_viewAnimator.SetDisplayedChildById(2131297233);
					break;

				case ViewState.State.Error:
					_viewAnimator.SetDisplayedChildById(2131296939);
					break;

				case ViewState.State.NoContent:
					_viewAnimator.SetDisplayedChildById(2131297379);
					break;

				case ViewState.State.Content:
					_viewAnimator.SetDisplayedChildById(2131297829);
					break;
			}
		}

		private void SetupFooter()
		{
			// While more pages remain, the adapter gets footer delegates and the spinner runs;
			// once everything is loaded the delegates are cleared, which removes the footer, and
			// the animation stops.
			if (!_viewModel.HasLoadedAllInvoices)
			{
				_recyclerViewAdapter.CreateFooterDelegate = CreateFooter;
				_recyclerViewAdapter.BindFooterDelegate = this.BindFooter;

				_footerViewHolder.StartAnimation();
				return;
			}

			_recyclerViewAdapter.CreateFooterDelegate = null;
			_recyclerViewAdapter.BindFooterDelegate = null;

			_footerViewHolder.StopAnimation();
		}

		private RecyclerView.ViewHolder CreateFooter(ViewGroup parent, int position)
		{
			// Always returns the one shared holder; the parent and position are not used.
			return _footerViewHolder;
		}

		/// <summary>
		/// Left empty on purpose: the footer's content comes from the bindings set up in
		/// SetBindings.
		/// </summary>
		private void BindFooter(RecyclerView.ViewHolder footerViewHolder)
		{ }

		private void OnSearchViewVisibilityChanged()
		{
			// The search field and the search button take turns: exactly one of them is visible.
			_searchEditLayout.Visibility = _viewModel.SearchViewVisible
				? ViewStates.Visible
				: ViewStates.Gone;

			_searchButton.Visibility = _viewModel.SearchViewVisible
				? ViewStates.Gone
				: ViewStates.Visible;
		}

		private void UpdateSearchOverlay()
		{
			// Each overlay view follows its own flag, so none, one or more of them can be visible
			// at once.
			_searchLoadingView.Visibility = _viewModel.SearchViewState.Loading
				? ViewStates.Visible
				: ViewStates.Gone;

			_searchNoContentView.Visibility = _viewModel.SearchViewState.NoContent
				? ViewStates.Visible
				: ViewStates.Gone;

			_searchErrorView.Visibility = _viewModel.SearchViewState.Error
				? ViewStates.Visible
				: ViewStates.Gone;

			_searchNoContentView.HasImage = _viewModel.HasImageForSearchNoContent;
			_searchNoContentView.SetTitle(_viewModel.SearchNoContentTitle);
		}

		private void OnEnterKeyPressed(object sender, TextView.EditorActionEventArgs e)
		{
			// Only the keyboard's search action runs the search, with the field's current text;
			// the keyboard is hidden afterwards. Other actions are ignored.
			if (e.ActionId == ImeAction.Search)
			{
				_viewModel.SearchConfirmedCommand.Execute(_searchEditText.Text);

				var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				inputMethodManager.HideSoftInputFromWindow(_searchEditText.WindowToken, HideSoftInputFlags.None);
			}
		}

		private void OnEditTextFocusChange(object sender, View.FocusChangeEventArgs e)
		{
			// Setting the flag fires OnSearchViewFocusChanged through its binding, which calls
			// RequestFocus or ClearFocus, so the field's focus and the view model flag stay in
			// step.
			_viewModel.SearchViewFocused = e.HasFocus;

			if (e.HasFocus)
			{
				var inputMethodManager = (InputMethodManager)Activity.GetSystemService(Context.InputMethodService);
				inputMethodManager.ShowSoftInput(_searchEditText, 0);
			}
		}

		private void OnSearchViewFocusChanged()
		{
			// Search overlay texts are refreshed on each focus change, so they show what the view
			// model holds at that moment.
			_searchLoadingView.Title = _viewModel.SearchLoadingTitle;
			_searchLoadingView.Message = _viewModel.SearchLoadingMessage;

			_searchNoContentView.Text = _viewModel.SearchNoContentMessage;

			// A focused search swaps the header: the overlay and the clear button appear, and the
			// title, total due, tabs and sort button are hidden.
			_searchOverlay.Visibility = _viewModel.SearchViewFocused
				? ViewStates.Visible
				: ViewStates.Gone;

			_titleTextView.Visibility = _viewModel.SearchViewFocused ? ViewStates.Gone : ViewStates.Visible;
			_totalDueLabel.Visibility = _viewModel.SearchViewFocused ? ViewStates.Gone : ViewStates.Visible;
			_totalDueValue.Visibility = _viewModel.SearchViewFocused ? ViewStates.Gone : ViewStates.Visible;
			_tabLayout.Visibility = _viewModel.SearchViewFocused ? ViewStates.Gone : ViewStates.Visible;
			_sortButton.Visibility = _viewModel.SearchViewFocused ? ViewStates.Gone : ViewStates.Visible;
			_clearButton.Visibility = _viewModel.SearchViewFocused ? ViewStates.Visible : ViewStates.Gone;

			// Unfocused: drop focus from the field and stop; focused: make sure the field holds
			// it, which can raise the keyboard through OnEditTextFocusChange.
			if (!_viewModel.SearchViewFocused)
			{
				_searchEditText.ClearFocus();
				return;
			}

			_searchEditText.RequestFocus();
		}
	}
}
