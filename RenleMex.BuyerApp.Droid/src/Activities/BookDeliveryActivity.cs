using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.ViewModels.Deliveries;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.Deliveries;
using RenleMex.BuyerApp.Droid.Helpers;

namespace RenleMex.BuyerApp.Droid.Activities
{
    /// <summary>
    /// Hosts the delivery booking and its summary, which share this activity's view model. The
    /// result tells the caller whether a delivery was booked and whether to open the deliveries.
    /// </summary>
    [Activity(Label = "BookDeliveryActivity", Theme = "@style/AppTheme.NoActionBar", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class BookDeliveryActivity : BaseActivity
    {
        private const string InputKey = "BookDeliveryInput";
        private const string SuccessfullyBookedDeliveryKey = "SuccessfullyBookedDelivery";
        private const string ShouldNavigateToDeliveriesKey = "ShouldNavigateToDeliveries";

        private Intent _result;

        public static Intent NewIntent(Context context, BookDeliveryViewModel.BookDeliveryInput input)
        {
            var intent = new Intent(context, typeof(BookDeliveryActivity));
            intent.PutAsSerializedJson(InputKey, input);

            return intent;
        }

        /// <summary>
        /// The booking fragment reads and drives this view model.
        /// </summary>
        public BookDeliveryViewModel ViewModel { get; private set; }

        /// <summary>
        /// Marks the delivery as booked in the result, with the extras of data if given.
        /// </summary>
        public void SetBookedResult(Intent data)
        {
            _result = data ?? new Intent();
            _result.PutExtra(SuccessfullyBookedDeliveryKey, true);
            SetResult(Result.Ok, _result);
        }

        /// <summary>
        /// Leaves the booking, asking the caller to open the deliveries.
        /// </summary>
        public void OnNavigateToDelivery()
        {
            _result = _result ?? new Intent();
            _result.PutExtra(ShouldNavigateToDeliveriesKey, true);
            SetResult(Result.Ok, _result);
            Finish();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            var input = Intent.GetFromSerializedJson<BookDeliveryViewModel.BookDeliveryInput>(InputKey);
            ViewModel = ViewModelProviders.Of(this).Get(() => DependencyLocator.Current.CreateBookDeliveryViewModel(input));

            SetContentView(Resource.Layout.activity_book_delivery);

            if (savedInstanceState == null)
            {
                SupportFragmentManager.BeginTransaction()
                    .Replace(Resource.Id.fragmentContainer, BookDeliveryFragment.NewInstance(input))
                    .Commit();
            }
        }
    }
}
