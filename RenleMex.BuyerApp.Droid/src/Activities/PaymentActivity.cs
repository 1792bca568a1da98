/*
 * Hosts a payment web page in a WebView and switches a ViewAnimator between loading, error and web
 * content panes. OnCreate reads the serialized PaymentInput from the intent, creates the view
 * model, calls ViewDidLoad, finds the views and binds them. When PaymentUrl becomes non-null, an
 * auth cookie holding the access token is stored and the page is loaded from the cookie callback.
 * Navigation from the view model reaches this activity only between OnStart and OnStop. Links
 * followed in the page pass through ShouldHandleWebViewRequest, which can dial, open a browser or
 * return to the purchases list, and the back key asks for confirmation instead of finishing.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.WebKit;
using RenleMex.BuyerApp.Core;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.ViewModels.RalteMex;
using RenleMex.BuyerApp.Droid.Extensions;
using RenleMex.BuyerApp.Droid.Fragments.RalteMex;
using RenleMex.BuyerApp.Droid.Helpers;
using RenleMex.BuyerApp.Droid.Views;
using GalaSoft.MvvmLight.Helpers;
using System.Collections.Generic;

namespace RenleMex.BuyerApp.Droid.Activities
{
    [Activity(Label = "PaymentActivity", WindowSoftInputMode = SoftInput.AdjustPan, ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme.NoActionBar")]
    public class PaymentActivity : BaseActivity , PaymentViewModel.INavigationService
    {
        /// <summary>
        /// Boolean extra put on the result intent when the user chooses the purchases list; it is
        /// public so the calling screen can read it.
        /// </summary>
        public const string DidPressPurchasesButtonKey = "DidPressPurchasesButtonKey";

        private const string PaymentUrlKey = "PaymentUrl";
        private const string DismissPaymentDialog = "DismissPaymentDialog";

        /// <summary>
        /// The bindings are kept in this list so they stay referenced for as long as the activity
        /// lives.
        /// </summary>
        private readonly List<Binding> _bindings = new List<Binding>();

        private ViewAnimator _viewAnimator;
        private LoadingView _loadingView;
        private ErrorView _errorView;
        private WebView _paymentWebview;
        private TextView _backButton;
        private PaymentViewModel _viewModel;

        public static Intent NewIntent(Context context, PaymentViewModel.PaymentInput input)
        {
            var intent = new Intent(context, typeof(PaymentActivity));
            // The whole input is stored as JSON under PaymentUrlKey and read back with the same
            // key in OnCreate.
            intent.PutAsSerializedJson(PaymentUrlKey, input);

            return intent;
        }

        #region PaymentViewModel.INavigationService implementation 

        public void Dismiss()
        {
            Finish();
        }

        public void NavigateToMail()
        {
            var email = new Intent(Intent.ActionSendto, Android.Net.Uri.Parse("mailto:" + _viewModel.CasErrorEmail));
            // The mail intent is started only when some app can handle the mailto URI; otherwise
            // the call does nothing.
            if (ContextExtensions.CanResolveActivity(this, email))
            { 
                StartActivity(email);
            }
        }

        public void OpenPaymentDismissConfirmation()
        {
            // The dialog receives the location the payment was opened from, taken from the view
            // model's input.
            var dialog = DismissPaymentDialogFragment.NewInstance(_viewModel.Input.PaymentOpenedLocation);
            dialog.Show(SupportFragmentManager, DismissPaymentDialog);
        }

        public void NavigateToPurchasesList()
        {
            var returnIntent = new Intent();
            returnIntent.PutExtra(DidPressPurchasesButtonKey, true);

            // The result is set before Dismiss calls Finish, so the caller receives the flag.
            SetResult(Result.Ok, returnIntent);

            Dismiss();
        }

        #endregion

        #region BaseActivity implementation

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (AppRestarted)
                return;

            var input = Intent.GetFromSerializedJson<PaymentViewModel.PaymentInput>(PaymentUrlKey);

            SetContentView(Resource.Layout.activity_payment);

            _viewModel = DependencyLocator.Current.CreatePaymentViewModel(input);
            _viewModel.ViewDidLoad();

            _viewAnimator = FindViewById<ViewAnimator>(Resource.Id.payment_view_animator);
            _loadingView = FindViewById<LoadingView>(Resource.Id.payment_loading_view);
            _errorView = FindViewById<ErrorView>(Resource.Id.payment_error_view);
            _paymentWebview = FindViewById<WebView>(Resource.Id.payment_web_view);
            _backButton = FindViewById<TextView>(Resource.Id.back_button_text_view);

            SetBindings();

            // The back key opens the dismiss confirmation rather than finishing the activity
            // directly.
            OnBackPressedDispatcher.AddCallback(new BackPressedCallback(true, () => OpenPaymentDismissConfirmation()));
        }

        protected override void OnStart()
        {
            base.OnStart();

            // The navigation service is attached here and cleared in OnStop, so navigation calls
            // from the view model reach this activity only while it is started.
            _viewModel.NavigationService = this;
        }

        protected override void OnStop()
        {
            base.OnStop();

            _viewModel.NavigationService = null;
        }

        #endregion

        private void LoadWebView()
        {
            _paymentWebview.LoadUrl(_viewModel.PaymentUrl);
        }

        private void SetBindings()
        {
            _loadingView.Title = _viewModel.LoadingText;
            _backButton.Text = _viewModel.BackButtonText;

            _bindings.Add(this.SetBinding(() => _viewModel.PaymentUrl).WhenSourceChanges(() => HandlePaymentUrl()));
            // The false argument is the fallback value used when the bound path cannot be
            // evaluated.
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Loading, BindingMode.Default, false).WhenSourceChanges(() => HandleLoadingVisibilityChanged()));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.Error, BindingMode.Default, false).WhenSourceChanges(() => HandleErrorVisibilityChanged()));
            _bindings.Add(this.SetBinding(() => _viewModel.ViewState.HasContent, BindingMode.Default, false).WhenSourceChanges(() => HandleDeliveriesListVisibilityChanged()));
            _backButton.SetCommand(nameof(TextView.Click), _viewModel.BackCommand);

            _errorView.SetCommand(_viewModel.ErrorButtonTappedCommand);
        }

        /// <summary>
        /// Each visibility handler acts only when its flag becomes true; a flag turning false
        /// changes nothing, and the current pane stays until another flag becomes true.
        /// </summary>
        private void HandleDeliveriesListVisibilityChanged()
        {
            if (_viewModel.ViewState.HasContent)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.payment_web_view);
            }
        }

        private void HandleErrorVisibilityChanged()
        {
            if (_viewModel.ViewState.Error)
            {
                // In both branches the action button runs ErrorButtonTappedCommand, bound in
                // SetBindings; only the image and texts differ, and the CAS case shows the error
                // email address as the button text.
                if(_viewModel.ShouldDisplayCasAccountErrorView)
                {
                    _errorView.SetImage(Resource.Drawable.email);
                    _errorView.TitleText = _viewModel.CasErrorTitle;
                    _errorView.MessageText = _viewModel.CasErrorMessage;
                    _errorView.ActionButtonText = _viewModel.CasErrorEmail;
                }
                else 
                {
                    _errorView.SetImage(Resource.Drawable.empty_error);
                    _errorView.TitleText = _viewModel.ErrorTitle;
                    _errorView.MessageText = _viewModel.ErrorMessage;
                    _errorView.ActionButtonText = _viewModel.RetryButtonTitle;
                }

                _viewAnimator.SetDisplayedChildById(Resource.Id.payment_error_view);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel.ViewState.Loading)
            {
                _viewAnimator.SetDisplayedChildById(Resource.Id.payment_loading_view);
            }
        }

        private void HandlePaymentUrl()
        {
            // A null URL does nothing, so the WebView stays unloaded until the view model provides
            // one.
            if (_viewModel.PaymentUrl != null)
            {
                // The auth cookie is set for https on the configured payment domain, and
                // LoadWebView runs in the cookie callback, so the page is requested only after the
                // cookie has been handled.
                CookieManager.Instance.SetCookie($"https://{AppConfiguration.Current.PaymentCookieDomain}", $"auth={_viewModel.AccessToken}; HttpOnly; Secure;", new ValueCallback(() => LoadWebView()));

                _paymentWebview.Settings.JavaScriptEnabled = true;
                _paymentWebview.Settings.DomStorageEnabled = true;
                // The client sends every URL loading decision to ShouldHandleWebViewRequest.
                _paymentWebview.SetWebViewClient(new PaymentWebViewClient(ShouldHandleWebViewRequest));
            }
        }

        /// <summary>
        /// Returning true stops the WebView from loading the URL itself, while false lets it load.
        /// The checks run in order and the first match wins; for example, a tel URL is dialed even
        /// if the view model would also open it in a browser.
        /// </summary>
        private bool ShouldHandleWebViewRequest(IWebResourceRequest request)
        {
            if (request.Url.Scheme == "tel")
            {
                this.DialPhoneNumber(request.Url);
                return true;
            }

            if (_viewModel.ShouldOpenInBrowser(request.Url.ToString()))
            {
                var intent = new Intent(Intent.ActionView, request.Url);
                StartActivity(intent);
                return true;
            }

            if (_viewModel.ShouldQuitPayment(request.Url.ToString()))
            {
                // Quitting goes through the view model's command instead of calling
                // NavigateToPurchasesList directly.
                _viewModel.BackToPurchasesListCommand.Execute(null);
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Adapts a predicate to the WebView client API, so the activity's method decides whether each
    /// request is overridden.
    /// </summary>
    public class PaymentWebViewClient : WebViewClientCompat
    {
        private readonly System.Predicate<IWebResourceRequest> _handleRequestPredicate;

        public PaymentWebViewClient(System.Predicate<IWebResourceRequest> handleRequestPredicate)
        {
            _handleRequestPredicate = handleRequestPredicate;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            return _handleRequestPredicate(request);
        }
    }

    /// <summary>
    /// Wraps an Action as an Android IValueCallback; the received value is ignored, and a null
    /// action does nothing.
    /// </summary>
    public class ValueCallback : Java.Lang.Object, IValueCallback
    {
        private readonly System.Action _action;

        public ValueCallback(System.Action action)
        {
            _action = action;
        }

        public void OnReceiveValue(Java.Lang.Object value)
        {
            _action?.Invoke();
        }
    }
}
