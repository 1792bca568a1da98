/*
 * Lists the values of one search facet, lets the user pick one and hands the choice back. The
 * SingleSelectFacetInput travels as JSON in the fragment arguments and reaches a view model that
 * has no Input yet. A tap on a cell changes the adapter's SelectedItem, and a binding forwards
 * that item to ItemTappedCommand. The Done button runs DoneCommand, and the view model answers
 * through DismissScreenWithSelectedFacet while the screen is started. Bindings, command links and
 * the adapter are built in OnCreateView and released in OnDestroyView.
 */
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Data;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.Search;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.ItemDecoration;
using RenleMex.BuyerApp.Droid.ViewHolders.Search;
using GalaSoft.MvvmLight.Helpers;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Droid.Fragments.Search
{
    public class SingleSelectFacetFragment : NavigationChildFragment,
        SingleSelectFacetViewModel.INavigationService
    {
        /// <summary>
        /// NewInstance stores the input as JSON under this argument key, and OnCreate reads it back
        /// from there.
        /// </summary>
        private const string ViewInputKey = "SingleSelectFacetInput";

        private readonly List<Binding> _bindings = new List<Binding>();
        private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();
        private SingleSelectFacetViewModel _viewModel;
        private ObservingPlainRecyclerViewAdapter<SingleSelectFacetValueCellViewModel> _recyclerViewAdapter;
        private Button _applyButton;

        public interface ISingleSelectFragmentListener
        {
            void DonePressedWithSelectedValue(string contentId, IReadOnlyDictionary<string, string> extras);
        }

        public static SingleSelectFacetFragment NewInstance(SingleSelectFacetInput input)
        {
            var fragment = new SingleSelectFacetFragment();
            var bundle = new Bundle();
            bundle.PutAsSerializedJson(ViewInputKey, input);
            fragment.Arguments = bundle;
            return fragment;
        }

        /// <summary>
        /// Posts the content id and the JSON-serialized extras under
        /// the key nameof(SingleSelectFacetFragment); a listener must register for that exact key
        /// to receive them; then pops this screen (a popped fragment has no activity).
        /// </summary>
        public void DismissScreenWithSelectedFacet(string contentId, IReadOnlyDictionary<string, string> extras)
        {
            var bundle = new Bundle();
            // The receiver must read the values under the keys "contentId" and "extras", and it
            // must deserialize the extras from JSON.
            bundle.PutString("contentId", contentId);
            bundle.PutAsSerializedJson("extras", extras);
            Activity.SupportFragmentManager.SetFragmentResult(nameof(SingleSelectFacetFragment), bundle);
            NavigationParent.Pop();
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _viewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateSingleSelectFacetViewModel());
            // If the provider returns a view model whose Input is already set, that view model is
            // used as it is, without being filled or loaded again.
            if (_viewModel.Input is null)
            {
                // If Arguments is null, Input stays null and ViewDidLoad still runs.
                _viewModel.Input = Arguments?.GetFromSerializedJson<SingleSelectFacetInput>(ViewInputKey);
                _viewModel.ViewDidLoad();
            }
        }

        public override void OnStart()
        {
            base.OnStart();
            _viewModel.NavigationService = this;
            // ViewWillAppear runs on every start, unlike ViewDidLoad, so it runs again each time
            // the screen becomes visible.
            _viewModel.ViewWillAppear();
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewModel.NavigationService = null;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_single_select_facet, container, false);

            var recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _applyButton = view.FindViewById<Button>(Resource.Id.buttonApply);
            // The adapter observes the view model's FacetValues and uses the two callbacks below
            // to create each cell and fill it.
            _recyclerViewAdapter = _viewModel.FacetValues.GetRecyclerViewAdapter(CreateCellViewHolder, BindCellViewHolder);
            recyclerView.SetLayoutManager(new LinearLayoutManager(Activity));
            recyclerView.SetAdapter(_recyclerViewAdapter);
            recyclerView.AddItemDecoration(new TransparentVerticalItemDecoration());

            NavigationBarTextColorResource = Resource.Color.obrovio_white;
            NavigationBarIconColorResource = Resource.Color.obrovio_white;

            SetBindings();

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // The bindings, command links and adapter belong to this view, and the next
            // OnCreateView builds new ones, so they are released here.
            _bindings.DetachAll();
            _eventToCommandInfo.DetachAll();
            _recyclerViewAdapter.SafeDispose();
        }

        private void SetBindings()
        {
            Title = _viewModel.Title;
            _applyButton.Text = _viewModel.DoneButtonTitle;
            // Each change of the adapter's SelectedItem, such as a tap on a cell, runs
            // OnItemTapped with the newly selected item.
            _bindings.Add(this.SetBinding(() => _recyclerViewAdapter.SelectedItem).WhenSourceChanges(OnItemTapped));
            _eventToCommandInfo.Add(_applyButton.SetDetachableCommand(_viewModel.DoneCommand));
        }

        private void OnItemTapped()
        {
            _viewModel.ItemTappedCommand.Execute(_recyclerViewAdapter.SelectedItem);
        }

        /// <summary>
        /// Because of the as cast with ?., a holder that is not a CheckableFacetValueViewHolder is
        /// left unbound without an error.
        /// </summary>
        private void BindCellViewHolder(RecyclerView.ViewHolder viewHolder, SingleSelectFacetValueCellViewModel viewModel, int position)
        {
            (viewHolder as CheckableFacetValueViewHolder<SingleSelectFacetValueCellViewModel>)?.Bind(viewModel);
        }

        private RecyclerView.ViewHolder CreateCellViewHolder(ViewGroup parent, int viewType)
        {
            // viewType is ignored, so every cell uses the same checkable facet value layout. The
            // view is inflated against the parent but not attached, because RecyclerView attaches
            // it itself.
            var view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.inflatable_cell_checkable_facet_value, parent, false);
            return new CheckableFacetValueViewHolder<SingleSelectFacetValueCellViewModel>(view);
        }
    }
}
