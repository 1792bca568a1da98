/*
 * Inflates and fills one tappable action row for a collection summary map and forwards taps to the
 * view model's OnSelected callback. The view is inflated without being attached, so the caller
 * must add RootView to the parent layout.
 */
using Android.Widget;
using Android.Views;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using Android.App;
using RenleMex.BuyerApp.Droid.Extensions;

namespace RenleMex.BuyerApp.Droid.ViewHolders.Collections;

public class MapActionViewHolder
{
    private CollectionSummaryMapActionViewModel _viewModel;
    private TextView _actionTitleTextView;

	public MapActionViewHolder(LinearLayout parent)
    {
        RootView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.view_map_action, parent, false);

        _actionTitleTextView = RootView.FindViewById<TextView>(Resource.Id.mapActionTitleTextView);

        RootView.Click += OnActionTapped;
    }

    public View RootView { get; }

    public void Bind(CollectionSummaryMapActionViewModel viewModel)
    {
        _viewModel = viewModel;
        _actionTitleTextView.Text = _viewModel.ActionTitle;

        // A phone-call action is enabled only when the row's context is an Activity that can place
        // calls; a non-Activity context leaves the title disabled.
        if (viewModel.ActionType == CollectionSummaryMapActionViewModel.Type.PhoneCall)
            _actionTitleTextView.Enabled = RootView?.Context is Activity activity && activity.CanMakePhoneCalls();
    }

    private void OnActionTapped(object sender, EventArgs e)
    {
        // OnSelected may be null, and a tap then does nothing.
        _viewModel.OnSelected?.Invoke();
    }
}
