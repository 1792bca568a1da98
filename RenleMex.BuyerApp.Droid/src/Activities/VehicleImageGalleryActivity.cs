/*
 * Shows the vehicle images full screen in a ViewPager over the view model's image list. The input
 * comes as serialized JSON in the intent. The pager opens at CurrentlyVisibleImage, each swipe
 * writes the new position back, and the index label follows the view model through bindings.
 * Closing, by the button or by back, goes through CloseCommand, and the view model answers by
 * calling Dismiss with an index that becomes the Ok result for the caller. ViewDidLoad runs only
 * when this creation built the view model.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
using RenleMex.BuyerApp.Core.Views.Navigation;
using RenleMex.BuyerApp.Droid.Adapters;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Helpers;
using BindingConverters = RenleMex.BuyerApp.Droid.Helpers.BindingConverters;
using RenleMex.BuyerApp.Droid.ViewHolders.VehicleDetails;
using GalaSoft.MvvmLight.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// Full-screen vehicle images. It returns the last image shown, under LastIndexKey in an Ok
    /// result.
    /// </summary>
    [Activity(Label = "VehicleImageGalleryActivity", Theme = "@style/AppTheme.NoActionBar")]
    public class VehicleImageGalleryActivity : BaseActivity, VehicleImageGalleryViewModel.INavigationService
    {
        /// <summary>
        /// Public so the caller can read the returned index from the result intent under the same
        /// name.
        /// </summary>
        public const string LastIndexKey = "LastIndex";
        private const string InputKey = "VehicleImageGalleryInput";

        private readonly List<EventToCommandInfo> _commands = new List<EventToCommandInfo>();

        private VehicleImageGalleryViewModel _viewModel;
        private ObservingViewPagerAdapter<VehicleImageGalleryCellViewModel> _adapter;

        private ViewPager _viewPager;
        private TextView _indexTextView;
        private View _closeButton;

        public static Intent NewIntent(Activity activity, VehicleImageGalleryInput input)
        {
            var intent = new Intent(activity, typeof(VehicleImageGalleryActivity));
            intent.PutAsSerializedJson(InputKey, input);

            return intent;
        }

        public ViewPager ViewPager => _viewPager ?? (_viewPager = FindViewById<ViewPager>(Resource.Id.image_gallery_view_pager));
        public TextView IndexTextView => _indexTextView ?? (_indexTextView = FindViewById<TextView>(Resource.Id.image_gallery_index_text_view));
        public View CloseButton => _closeButton ?? (_closeButton = FindViewById<View>(Resource.Id.image_gallery_close_button));

        /// <summary>
        /// For example, Dismiss(2) sets Result.Ok with a LastIndex extra of 2, then finishes.
        /// </summary>
        public void Dismiss(int result)
        {
            var returnIntent = new Intent();
            returnIntent.PutExtra(LastIndexKey, result);

            // The result is set before Finish so that it is delivered to the caller.
            SetResult(Result.Ok, returnIntent);

            Finish();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            // Set inside the factory, so it becomes true only when Get has to build a new view
            // model rather than return one it already holds.
            var createdViewModel = false;
            _viewModel = ViewModelProviders.Of(this).Get(() =>
            {
                createdViewModel = true;
                return DependencyLocator.Current.CreateVehicleImageGalleryViewModel();
            });
            if (_viewModel.Input == null)
                _viewModel.Input = Intent.GetFromSerializedJson<VehicleImageGalleryInput>(InputKey);
            _viewModel.NavigationService = this;

            if (createdViewModel)
                _viewModel.ViewDidLoad();

            SetContentView(Resource.Layout.activity_vehicle_image_gallery);

            _adapter = new ObservingViewPagerAdapter<VehicleImageGalleryCellViewModel>
            {
                OnCreateViewHolderDelegate = parent => new ImageGalleryCellViewHolder(LayoutInflater.Inflate(Resource.Layout.cell_image_gallery, parent, false)),
                DataSource = _viewModel.ImageViewModels
            };
            ViewPager.Adapter = _adapter;
            // Opens without animation on the image the view model holds.
            ViewPager.SetCurrentItem(_viewModel.CurrentlyVisibleImage, false);
            ViewPager.PageSelected += OnPageSelected;

            SetBindings();

            // Back closes through the view model, so the caller gets the last index.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => _viewModel.CloseCommand.Execute(null)));
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (AppRestarted)
                return;

            _viewModel.ViewWillAppear();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (AppRestarted)
                return;

            ViewPager.PageSelected -= OnPageSelected;
            _commands.DetachAll();
            _adapter.SafeDispose();
            _viewModel.NavigationService = null;
        }

        private void OnPageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Keeps the view model's current image in step with swipes.
            _viewModel.CurrentlyVisibleImage = e.Position;
        }

        private void SetBindings()
        {
            Bindings.Add(this.SetBinding(() => _viewModel.ImageIndexLabel, () => IndexTextView.Text));
            // The label is Gone whenever ShouldDisplayImageIndexLabel is false.
            Bindings.Add(this.SetBinding(() => _viewModel.ShouldDisplayImageIndexLabel, () => IndexTextView.Visibility)
                .ConvertSourceToTarget(BindingConverters.VisibilityGoneConverter));

            _commands.Add(CloseButton.SetDetachableClickCommand(_viewModel.CloseCommand));
        }
    }
}
