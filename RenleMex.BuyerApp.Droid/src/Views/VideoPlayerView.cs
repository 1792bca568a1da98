/*
 * Hosts a video player page in a WebView and switches a ViewAnimator between loading, no-content,
 * error and player panes to follow a VehicleDetailsImagesCellViewModel. Initialize inflates the
 * layout, loads a local HTML player and registers this view as the page's videoPlayer JavaScript
 * object. The page calls back through the exported methods, which post to the view model on the UI
 * thread. The view model's SubscribeScript runs once the page has loaded and video information is
 * present, whichever comes last. While the view is attached to an AppCompatActivity it observes
 * the activity's lifecycle and runs the unsubscribe script on destroy.
 */
namespace RenleMex.BuyerApp.Droid.Views
{
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Util;
    using Android.Views;
    using Android.Webkit;
    using GalaSoft.MvvmLight.Helpers;
    using System.Collections.Generic;
    using Android.Widget;
    using Java.Interop;
    using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
    using AndroidX.Lifecycle;
    using RenleMex.BuyerApp.Droid.Extensions;
    using RenleMex.BuyerApp.Core.Helpers;
    using AndroidX.AppCompat.App;

    public class VideoPlayerView : RelativeLayout, ILifecycleObserver
    {
        public const string VideoViewUrl = "file:///android_asset/player.html";

        private ViewAnimator _rootView;
        private WebView _playerWebView;
        private ViewGroup _loadingView;
        private ViewGroup _noContentView;
        private ViewGroup _errorView;
        private TextView _retryButton;
        private TextView _errorLabel;
        private TextView _noContentLabel;
        /// <summary>
        /// Set only by OnFinishedLoading. SubscribeIfNeeded does nothing until it is true, because
        /// the script needs the player page to be loaded.
        /// </summary>
        private bool _playerLoaded;

        private VehicleDetailsImagesCellViewModel? _viewModel = default;
        private readonly List<Binding> _bindings = new List<Binding>();

        List<EventToCommandInfo> _eventToCommandInfo = new List<EventToCommandInfo>();

        public VideoPlayerView(Context context) : base(context)
        {
            Initialize();
        }

        public VideoPlayerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected VideoPlayerView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void Bind(VehicleDetailsImagesCellViewModel viewModel)
        {
            // Binding the same view model again is skipped, so the bindings are not doubled and
            // the subscribe script is not rerun.
            if (Equals(viewModel, _viewModel))
            {
                return;
            }

            // Unbind must run while _viewModel still holds the old instance, so that the
            // VideoInformationChanged handler is removed from that instance.
            Unbind();

            _viewModel = viewModel;
            Bind();
            SubscribeIfNeeded();
        }

        /// <summary>
        /// Runs when the observed activity reaches OnDestroy; Export makes the method visible to
        /// the Java lifecycle code. The JavaScript interface is removed even when no view model was
        /// bound.
        /// </summary>
        [Lifecycle.Event.OnDestroy]
        [Export]
        public void Unsubscribe()
        {
            if (_viewModel != null)
            {
                _playerWebView.EvaluateJavascript(_viewModel.UnsubscribeScript, null);
            }

            _playerWebView.RemoveJavascriptInterface("videoPlayer");
        }

        [Export]
        [JavascriptInterface]
        public void OnStreamInactive()
        {
            // Android calls JavaScript interface methods on a WebView background thread, so each
            // callback posts its view-model call to this view's UI thread.
            Post(() => _viewModel!.OnStreamInactive());
        }

        [Export]
        [JavascriptInterface]
        public void OnStreamActive()
        {
            Post(() => _viewModel!.OnStreamActive());
        }

        [Export]
        [JavascriptInterface]
        public void PlaybackStarted()
        {
            Post(() => _viewModel!.OnPlaybackStarted());
        }

        [Export]
        [JavascriptInterface]
        public void OnPlayerUnsubscribed()
        {
            Post(() => _viewModel!.OnPlayerDisconnected());
        }

        internal void OnFinishedLoading()
        {
            _playerLoaded = true;

            SubscribeIfNeeded();
        }

        /// <summary>
        /// Registration follows attach and detach, so only an attached view receives OnDestroy. A
        /// context that is not an AppCompatActivity registers nothing.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            (Context as AppCompatActivity)?.Lifecycle.RemoveObserver(this);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            (Context as AppCompatActivity)?.Lifecycle.AddObserver(this);
        }

        private void Unbind()
        {
            _eventToCommandInfo.DetachAll();
            _bindings.DetachAll();

            if (_viewModel != null)
            {
                _viewModel.VideoInformationChanged -= OnVideoInformationChanged;
            }
        }

        private void Bind()
        {
            // Each binding calls its handler when the matching flag on VideoPlayerViewState
            // changes. A handler acts only when its flag becomes true, so the flag that most
            // recently turned true decides the pane shown.
            _viewModel!.VideoInformationChanged += OnVideoInformationChanged;

            _bindings.Add(this.SetBinding(() => _viewModel.VideoPlayerViewState.Loading).WhenSourceChanges(HandleLoadingVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.VideoPlayerViewState.NoContent).WhenSourceChanges(HandleNoContentVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.VideoPlayerViewState.HasContent).WhenSourceChanges(HandleWebViewVisibilityChanged));
            _bindings.Add(this.SetBinding(() => _viewModel.VideoPlayerViewState.Error).WhenSourceChanges(HandleErrorViewVisibilityChanged));

            // The no-content text is bound and follows the view model. The retry text is copied
            // once here, and the error text is copied when the error state turns on.
            _bindings.Add(this.SetBinding(() => _viewModel.VideoPlayerNoContentMessage, () => _noContentLabel.Text));

            _retryButton.Text = _viewModel.VideoPlayerTryAgainButtonText;
            _eventToCommandInfo.Add(_retryButton.SetDetachableClickCommand(_viewModel.VideoRetryCommand));
        }

        private void OnVideoInformationChanged(object? sender, System.EventArgs e)
        {
            SubscribeIfNeeded();
        }

        private void HandleErrorViewVisibilityChanged()
        {
            // The error text is refreshed from the view model each time the error state turns on,
            // before the pane switches.
            if (_viewModel!.VideoPlayerViewState.Error)
            {
                _errorLabel.Text = _viewModel.VideoPlayerErrorMessage;
                _rootView.SetDisplayedChildById(Resource.Id.view_vehicle_video_player_error);
            }
        }

        private void HandleWebViewVisibilityChanged()
        {
            if (_viewModel!.VideoPlayerViewState.HasContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.view_vehicle_video_player_web_view);
            }
        }

        private void HandleNoContentVisibilityChanged()
        {
            if (_viewModel!.VideoPlayerViewState.NoContent)
            {
                _rootView.SetDisplayedChildById(Resource.Id.view_vehicle_video_player_no_content);
            }
        }

        private void HandleLoadingVisibilityChanged()
        {
            if (_viewModel!.VideoPlayerViewState.Loading)
            {
                _rootView.SetDisplayedChildById(Resource.Id.view_vehicle_video_player_loading);
            }
        }

        private void Initialize()
        {
            var inflater = (Activity)Context!;
            inflater.LayoutInflater!.Inflate(Resource.Layout.view_vehicle_video_player, this, true);

            // With attachToRoot true, the layout's root becomes this view's first child; the
            // as-cast yields null if that root is not a ViewAnimator.
            _rootView = GetChildAt(0) as ViewAnimator;

            _playerWebView = FindViewById<WebView>(Resource.Id.view_vehicle_video_player_web_view)!;
            _loadingView = FindViewById<ViewGroup>(Resource.Id.view_vehicle_video_player_loading)!;
            _noContentView = FindViewById<ViewGroup>(Resource.Id.view_vehicle_video_player_no_content)!;
            _errorView = FindViewById<ViewGroup>(Resource.Id.view_vehicle_video_player_error)!;
            _retryButton = FindViewById<TextView>(Resource.Id.view_vehicle_video_player_try_again_button)!;

            _errorLabel = FindViewById<TextView>(Resource.Id.view_vehicle_video_player_error_text)!;
            _noContentLabel = FindViewById<TextView>(Resource.Id.view_vehicle_video_player_no_content_label)!;

            _retryButton.PaintFlags |= PaintFlags.UnderlineText;

            LoadWebView();
        }

        private void LoadWebView()
        {
            // Lets the player page start media without a user tap. JavaScript is needed both for
            // the player and for the injected videoPlayer object.
            _playerWebView.Settings.MediaPlaybackRequiresUserGesture = false;
            _playerWebView.Settings.JavaScriptEnabled = true;

            _playerWebView.SetWebViewClient(new PlayerWebViewClient(this));
            _playerWebView.SetWebChromeClient(new PlayerWebChromeClient());

            _playerWebView.LoadUrl(VideoViewUrl);
            _playerWebView.AddJavascriptInterface(this, "videoPlayer");
        }

        private void SubscribeIfNeeded()
        {
            if (_playerLoaded)
            {
                // Bind, VideoInformationChanged and OnFinishedLoading can arrive in any order, and
                // each one calls this method, so the script runs on whichever call finds both
                // conditions true. The script's result is ignored.
                if (_viewModel?.VideoInformationState?.VideoInformation is not null)
                {
                    _playerWebView.EvaluateJavascript(_viewModel.SubscribeScript, null);
                }
            }
        }
    }

    public class PlayerWebViewClient : WebViewClient
    {
        VideoPlayerView _playerView;

        public PlayerWebViewClient(VideoPlayerView playerView)
        {
            _playerView = playerView;
        }

        public override void OnPageFinished(WebView view, string url)
        {
            base.OnPageFinished(view, url);

            // Only the player page's own URL marks the player as loaded; other page loads in the
            // WebView leave the flag unchanged.
            if (url == VideoPlayerView.VideoViewUrl)
            {
                _playerView.OnFinishedLoading();
            }
        }
    }

    public class PlayerWebChromeClient : WebChromeClient
    {
        private Bitmap _defaultPoster;

        /// <summary>
        /// WebView shows this bitmap for video elements that are not playing. A 1x1 ARGB_8888
        /// bitmap is created on first access and reused after that.
        /// </summary>
        public override Bitmap DefaultVideoPoster
        {
            get
            {
                CreatePosterIfNeeded();

                return _defaultPoster;
            }
        }

        private void CreatePosterIfNeeded()
        {
            if (_defaultPoster is null)
            {
                var config = Bitmap.Config.Argb8888;
                _defaultPoster = Bitmap.CreateBitmap(1, 1, config);
            }
        }
    }
}
