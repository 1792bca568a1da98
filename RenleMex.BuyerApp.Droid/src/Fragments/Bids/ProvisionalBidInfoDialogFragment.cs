/*
 * Shows a dialog that cannot be cancelled, holding a provisional-bid message and one dismiss
 * button whose tap runs the view model's DismissCommand. The view model is created in OnCreate,
 * and OnCreateDialog inflates and fills the custom layout. Between OnStart and OnStop the fragment
 * is the view model's navigation service, so DismissInfo is how the view model can close it.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.ProvisionalBids;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Fragments.Bids
{
    public class ProvisionalBidInfoDialogFragment : DialogFragment, ProvisionalBidInfoViewModel.INavigationService
    {
        public static ProvisionalBidInfoDialogFragment NewInstance() => new ProvisionalBidInfoDialogFragment();

        private TextView _collectionSingleTransporterTitle;
        private TextView _dismissButton;

        private ProvisionalBidInfoViewModel _viewModel;
        private List<EventToCommandInfo> _eventToCommandInfo = new();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _viewModel = ViewModelProviders.Of(this).Get(DependencyLocator.Current.CreateProvisionalBidInfoViewModel);
        }

        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var customView = LayoutInflater.From(Activity).Inflate(Resource.Layout.popup_title_bids_screen, null);

            _collectionSingleTransporterTitle = customView.FindViewById<TextView>(Resource.Id.collectionSingleTransporterTitle);
            _dismissButton = customView.FindViewById<TextView>(Resource.Id.dismiss);

            SetBindings();

            // The dialog wraps the inflated custom view and uses the dark dialog theme.
            // SetBindings has already run, so the texts are in place before it is shown.
            var dialog = new AlertDialog.Builder(Activity, Resource.Style.AppTheme_DarkDialog)
                .SetView(customView)
                .Create();
            // With Cancelable false, back presses and taps outside the dialog do not close it,
            // which leaves the dismiss button as the way out.
            Cancelable = false;

            return dialog;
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

        public void DismissInfo() => Dismiss();

        private void SetBindings()
        {
            _collectionSingleTransporterTitle.Text = _viewModel.ProvisionalInfoMessage;
            _dismissButton.Text = _viewModel.DismissButtonTitle;

            _eventToCommandInfo.Add(_dismissButton.SetDetachableClickCommand(_viewModel.DismissCommand));
        }
    }
}
