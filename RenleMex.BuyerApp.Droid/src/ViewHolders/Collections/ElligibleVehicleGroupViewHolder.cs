/*
 * Renders the header of one collection-location group: the location title, an arrow at 0 or 180
 * degrees for collapsed or expanded, and an overlay that covers a disabled location. Two bindings
 * keep the overlay and the arrow in step with IsEnabled and IsExpanded. A tap on the header checks
 * whether GroupSelectedCommand can run, starts the arrow animating toward the other state, then
 * executes the command.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Core.Helpers;
using static Org.Ixretix.Stickyheaders.SectioningAdapter;
using GalaSoft.MvvmLight.Helpers;
using RenleMex.BuyerApp.Droid.Extensions;
using static RenleMex.BuyerApp.Droid.Extensions.BindingsExtensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections;
public class ElligibleVehicleGroupViewHolder : HeaderViewHolder, ISelectableViewHolder<CollectionLocationGroupViewModel>
{
    // UI components
    private RelativeLayout _elligibleLocationHeaderLayout;
    private TextView _elligibleVehicleDescriptionTextView;
    private ImageView _eligibleVehicleArrowIcon;
    private View _disabledLocationOverlay;
    private CollectionLocationGroupViewModel _viewModel;

    private readonly List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

    // (un)Binding
    private readonly List<GalaSoft.MvvmLight.Helpers.Binding> _bindings = new List<GalaSoft.MvvmLight.Helpers.Binding>();

    public ElligibleVehicleGroupViewHolder(View view) : base(view)
    {
        // UI component
        _elligibleLocationHeaderLayout = view.FindViewById<RelativeLayout>(Resource.Id.elligibleLocationHeaderLayout);
        _elligibleVehicleDescriptionTextView = view.FindViewById<TextView>(Resource.Id.elligibleVehicleDescriptionTextView);
        _eligibleVehicleArrowIcon = view.FindViewById<ImageView>(Resource.Id.elligibleVehicleArrowIcon);
        _disabledLocationOverlay = view.FindViewById<View>(Resource.Id.disabledLocationOverlay);
        
        _elligibleLocationHeaderLayout.Click += OnLocationTapped;
        // An empty handler still makes the overlay clickable, so taps on a disabled location are
        // consumed by it instead of passing through to the views behind it.
        _disabledLocationOverlay.Click += (sender, e) => { };
    }
    /// <summary>
    /// May be null; OnItemSelected then does nothing.
    /// </summary>
    public IItemSelectedListener<CollectionLocationGroupViewModel> ItemSelectedListener { get; set; }

    public void Bind(CollectionLocationGroupViewModel viewModel)
    {
        Unbind();

        _viewModel = viewModel;

         Bind();
    }

    private void Bind()
    {
        _elligibleVehicleDescriptionTextView.Text = _viewModel.LocationSectionTitle;

        _bindings.Add(this.SetBinding(() => _viewModel.IsEnabled).WhenSourceChanges(HandleSectionState));
        _bindings.Add(this.SetBinding(() => _viewModel.IsExpanded).WhenSourceChanges(UpdateExpandState));
    }

    /// <summary>
    /// The overlay is shown only while the location is disabled and is removed from layout (Gone)
    /// when enabled.
    /// </summary>
    private void HandleSectionState()
    {
        if (_viewModel.IsEnabled)
        {
            _disabledLocationOverlay.Visibility = ViewStates.Gone;
        }
        else
        {
            _disabledLocationOverlay.Visibility = ViewStates.Visible;
        }
    }

    /// <summary>
    /// Sets the angle directly without animation: 180 degrees when expanded, 0 when collapsed. This
    /// also corrects the arrow of a recycled header.
    /// </summary>
    private void UpdateExpandState()
    {
        if (_viewModel.IsExpanded)
        {
            _eligibleVehicleArrowIcon.Rotation = 180f;
        }
        else
        {
            _eligibleVehicleArrowIcon.Rotation = 0f;
        }
    }

    private void Unbind()
    {
        _elligibleLocationHeaderLayout.Click -= OnItemSelected;

        _bindings.DetachAll();
        _eventToCommandInfo.DetachAll();
    }

    private void OnItemSelected(object sender, EventArgs e)
    {
        ItemSelectedListener?.OnItemSelected(_viewModel);
    }

    /// <summary>
    /// The arrow moves only when the command can run. From expanded it turns to 0, from collapsed
    /// to 180, and the command runs after the animation has started.
    /// </summary>
    private void OnLocationTapped(object sender, EventArgs e)
    {
        if (_viewModel.GroupSelectedCommand.CanExecute(null))
        {
            if (_viewModel.IsExpanded)
            {
                AnimateArrow(0);
            }
            else
            {
                AnimateArrow(180);
            }

            _viewModel.GroupSelectedCommand.Execute(null);
        }
    }

    /// <summary>
    /// Rotates to an absolute angle rather than by a delta, so the arrow ends at the same position
    /// whatever angle it starts from.
    /// </summary>
    private void AnimateArrow(float toDegrees)
    {
        _eligibleVehicleArrowIcon.ClearAnimation();

        _eligibleVehicleArrowIcon.Animate()
            .Rotation(toDegrees)
            .Start();
    }
}
