/*
 * Shows one facet value as a single checkbox row, switched by a ViewAnimator between loading,
 * empty, error and content states, all driven by CheckBoxFacetViewModel. The input travels as JSON
 * in the fragment arguments and is read in OnCreate, where the view model is either created or
 * reused. OnCreateView finds the views and wires one-way bindings and click commands. These are
 * torn down in OnDestroyView. Between OnStart and OnStop the fragment acts as the view model's
 * navigation service, and it hands the chosen facet back through the fragment result API keyed by
 * its class name.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Droid.Views;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
	public class CheckBoxFacetFragment : NavigationChildFragment, CheckBoxFacetViewModel.INavigationService
	{
		/// <summary>
		/// Shared by NewInstance and OnCreate; both must use the same key or OnCreate reads no
		/// input.
		/// </summary>
		const string ViewInputKey = "CheckBoxFacetInput";
		CheckBoxFacetViewModel _viewModel;
		/// <summary>
		/// Bindings and command hookups are kept so they can be detached together in OnDestroyView.
		/// </summary>
		readonly List<Binding> _bindings = new List<Binding>();
		readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

		NoContentView _emptyView;
		LoadingView _loadingView;
		NewDesignErrorView _errorView;
		TextView _resetFacetsButton;
		Button _applyButton;
		ViewGroup _checkBoxItemParent;
		TextView _nameTextView;
		TextView _countTextView;
		ImageView _checkboxImageView;
		ViewAnimator _rootView;

		public static CheckBoxFacetFragment NewInstance(CheckBoxFacetInput checkBoxFacetInput)
		{
			var fragment = new CheckBoxFacetFragment();

			var args = new Bundle();
			// Fragment arguments are restored by the framework after re-creation, so the input
			// survives without the caller passing it again.
			args.PutAsSerializedJson(ViewInputKey, checkBoxFacetInput);
			fragment.Arguments = args;

			return fragment;
		}

		/// <summary>
		/// The selected facet is posted as JSON under the "SelectedFacet" key with this class name
		/// as the request key, then the screen is popped (a popped fragment has no activity).
		/// </summary>
		public void DismissScreenWithSelectedFacet(SelectedFacet selectedFacet)
		{
			var bundle = new Bundle();
			bundle.PutAsSerializedJson("SelectedFacet", selectedFacet);
			Activity.SupportFragmentManager.SetFragmentResult(nameof(CheckBoxFacetFragment), bundle);

			NavigationParent.Pop();
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			var input = Arguments.GetFromSerializedJson<CheckBoxFacetInput>(ViewInputKey);
			// Set only inside the factory lambda, so it stays false when an existing view model is
			// handed back instead of a new one.
			var createdViewModel = false;
			_viewModel = ViewModelProviders.Of(this).Get(() =>
			{
				createdViewModel = true;
				return DependencyLocator.Current.CreateCheckBoxFacetViewModel(input);
			});

			// ViewDidLoad runs only when the factory created the view model; a retained view model
			// already holds its state.
			if (createdViewModel)
			{
				_viewModel.ViewDidLoad();
			}
		}

		public override void OnStart()
		{
			base.OnStart();

			// The link is made before ViewWillAppear so that call already has a navigation target.
			_viewModel.NavigationService = this;
			_viewModel.ViewWillAppear();
		}

		public override void OnStop()
		{
			base.OnStop();

			// Clears the link made in OnStart, so the view model keeps no reference to a stopped
			// fragment.
			_viewModel.NavigationService = null;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The layout is inflated with attachToRoot false because the framework attaches the
			// returned view itself.
			var view = inflater.Inflate(Resource.Layout.fragment_search_queriable_facet, container, false);

			NavigationBarTextColorResource = Resource.Color.primaryContentColor;
			NavigationBarIconColorResource = Resource.Color.primaryContentColor;

			_rootView = view.FindViewById<ViewAnimator>(Resource.Id.rootView);
			_emptyView = view.FindViewById<NoContentView>(Resource.Id.search_facet_no_content);
			_loadingView = view.FindViewById<LoadingView>(Resource.Id.queriableFacetLoadingView);
			_errorView = view.FindViewById<NewDesignErrorView>(Resource.Id.queriableFacetErrorView);
			_applyButton = view.FindViewById<Button>(Resource.Id.applyButton);
			_resetFacetsButton = view.FindViewById<TextView>(Resource.Id.resetFacetsButton);
			_checkBoxItemParent = view.FindViewById<ViewGroup>(Resource.Id.CheckBoxItemParent);
			_nameTextView = view.FindViewById<TextView>(Resource.Id.FacetValueTextView);
			_countTextView = view.FindViewById<TextView>(Resource.Id.FacetValueCountTextView);
			_checkboxImageView = view.FindViewById<ImageView>(Resource.Id.checkboxImageView);

			SetBindings();
			ApplyTheme();

			return view;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();
			// OnCreateView wires a fresh set on every new view while the view model may outlive
			// it, so old views are unhooked here.
			_bindings.DetachAll();
			_eventToCommandInfo.DetachAll();
		}

		private void SetBindings()
		{
			_errorView.SetImage(Resource.Drawable.ic_error_panda);
			_errorView.SetBackgroundColor(Resource.Color.surfaceColor);
			_errorView.SetSecondaryButtonVisibility(false);

			// Static texts are assigned once rather than bound, so later changes to them in the
			// view model are not shown.
			_errorView.PrimaryButtonText = _viewModel.TryAgainText;

			_emptyView.ApplyNewDesignSystemTheme();
			_emptyView.SetBackgroundColor(Resource.Color.surfaceColor);

			_loadingView.ApplyNewDesignSystemTheme();
			_loadingView.SetBackgroundColor(Resource.Color.surfaceColor);
			_loadingView.Title = _viewModel.LoadingText;

			_applyButton.Text = _viewModel.DoneButtonTitle;

			// Each state flag drives its own handler, and each handler only reacts when its flag
			// becomes true.
			_bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
			_bindings.Add(this.SetBinding(() => _viewModel.ViewState.NoContent).WhenSourceChanges(HandleEmptyListVisibilityChanged));
			_bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent).WhenSourceChanges(HandleFacetValuesListVisibilityChanged));
			_bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error).WhenSourceChanges(HandleErrorVisibilityChanged));

			// These are one-way bindings that copy view model values into the title and the two
			// text views.
			_bindings.Add(this.SetBinding(() => _viewModel.Title, () => Title));
			_bindings.Add(this.SetBinding(() => _viewModel.FacetName, () => _nameTextView.Text));
			_bindings.Add(this.SetBinding(() => _viewModel.FacetCount, () => _countTextView.Text));
			// The checkmark is not a real CheckBox; an image is shown or hidden from
			// FacetSelected.
			_bindings.Add(this.SetBinding(() => _viewModel.FacetSelected).WhenSourceChanges(HandleCheckmarkVisibility));

			_bindings.Add(this.SetBinding(() => _viewModel.NoFiltersFoundText, () => _emptyView.Text));
			_bindings.Add(this.SetBinding(() => _viewModel.ResetButtonTitle, () => _resetFacetsButton.Text));

			// A tap anywhere on the row container runs FacetTappedCommand, not only a tap on the
			// image.
			_eventToCommandInfo.Add(_checkBoxItemParent.SetDetachableClickCommand(_viewModel.FacetTappedCommand));
			_eventToCommandInfo.Add(_errorView.SetPrimaryDetachableCommand(_viewModel.RetryLoadingFacetValuesCommand));
			_eventToCommandInfo.Add(_applyButton.SetDetachableClickCommand(_viewModel.DoneTappedCommand));
			_eventToCommandInfo.Add(_resetFacetsButton.SetDetachableClickCommand(_viewModel.ClearSelectedFacetsCommand));
		}

		private void HandleLoadingVisibilityChanged()
		{
			// A flag turning false does nothing here; the displayed child changes only when
			// another state's flag turns true and its handler runs.
			if (_viewModel.ViewState.Loading)
			{
				_rootView.SetDisplayedChildById(Resource.Id.queriableFacetLoadingView);
			}
		}

		private void HandleEmptyListVisibilityChanged()
		{
			if (_viewModel.ViewState.NoContent)
			{
				_rootView.SetDisplayedChildById(Resource.Id.search_facet_no_content);
			}
		}

		private void HandleFacetValuesListVisibilityChanged()
		{
			if (_viewModel.ViewState.HasContent)
			{
				// Content is identified by the recycler view id, so that id must be a direct child
				// of the ViewAnimator.
				_rootView.SetDisplayedChildById(Resource.Id.facetValueListRecyclerView);
			}
		}

		private void HandleErrorVisibilityChanged()
		{
			if (_viewModel.ViewState.Error)
			{
				_rootView.SetDisplayedChildById(Resource.Id.queriableFacetErrorView);
			}
		}

		private void HandleCheckmarkVisibility()
		{
			// Invisible rather than Gone keeps the image's space in the layout, so the row does
			// not shift when toggled.
			_checkboxImageView.Visibility = _viewModel.FacetSelected
				? ViewStates.Visible
				: ViewStates.Invisible;
		}

		private void ApplyTheme()
		{
			_emptyView.SetImageResource(Resource.Drawable.ic_no_results_find_octopus);
		}
	}
}
