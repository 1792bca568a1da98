/*
 * Resolves the video stream for one sale and publishes each outcome through a BehaviorSubject, so
 * new subscribers immediately get the latest state. An update first publishes null, then uses the
 * supplied video information or fetches it for the stored sale code. It then branches on the
 * lowercased provider name. Limelight needs an extra subscribe call for the edge host, limelightv2
 * reads short name and version from the options, and millicast subscribes for a JWT and websocket
 * URL. Any other provider yields ProviderNotSupportedException. Failed fetches and subscribe calls
 * are published as VideoInformationException states instead of being thrown.
 */
using System;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using RenleMex.ApiClient;
using RenleMex.BuyerApp.Api.Requests.LiveOnlineApi;
using RenleMex.BuyerApp.Core.Data;

namespace RenleMex.BuyerApp.Core.Services
{
    public class VideoInformationService : IVideoInformationService
    {
        private IApiClient _apiClient;
        private string _saleCode;
        /// <summary>
        /// Seeded with null, which subscribers receive until an update publishes a real state.
        /// </summary>
        private readonly BehaviorSubject<VideoInformationState> _videoInformationSubject =
            new BehaviorSubject<VideoInformationState>(null);

        public VideoInformationService(
            IApiClient apiClient,
            string saleCode)
        {
            _apiClient = apiClient;
            _saleCode = saleCode;
        }

        public IObservable<VideoInformationState> VideoInformationObservable
        {
            get { return _videoInformationSubject; }
        }

        public async Task UpdateVideoInformationAsync(
            LiveOnlineVideInformation videoInformation = null)
        {
            // Clears the previous state first so subscribers stop using the old stream while this
            // update runs.
            _videoInformationSubject.OnNext(null);

            // Passing information the caller already holds skips the fetch.
            if (videoInformation == null)
            {
                try
                {
                    var response = await _apiClient.ExecuteAsync(
                        new VideoInformationRequest(_saleCode));

                    // A 204 No Content response means there is no video for the sale, published as
                    // a failure state.
                    if (response.HttpResponse.StatusCode == System.Net.HttpStatusCode.NoContent)
                    {
                        _videoInformationSubject.OnNext(
                            VideoInformationState.FromVideoException(new VideoInformationException()));

                        return;
                    }

                    videoInformation = response.DeserializedResponse;
                }
                catch (ApiException)
                {
                    _videoInformationSubject.OnNext(
                        VideoInformationState.FromVideoException(new VideoInformationException()));

                    return;
                }
            }

            var videoInformationState = new VideoInformation
            {
                StreamName = videoInformation.ExternalIdentifier,
                AccessToken = videoInformation.AccessToken,
                Provider = videoInformation.Provider
            };

            // Comparison is on the lowercased name, so "LimeLight" also matches this branch.
            if (videoInformation.Provider.ToLowerInvariant() == "limelight")
            {
                try
                {
                    // The bare catch below turns any failure here, including a missing "shortName"
                    // option, into a VideoInformationException state.
                    var limelightSubscribeResponse = await _apiClient.ExecuteAsync(
                        new LimelightSubscribeRequest(videoInformation.Options["shortName"],
                            videoInformation.ExternalIdentifier));

                    videoInformationState.EdgeHost = limelightSubscribeResponse.DeserializedResponse.HostName;
                    _videoInformationSubject.OnNext(VideoInformationState.FromVideoInformation(videoInformationState));
                }
                catch
                {
                    _videoInformationSubject.OnNext(
                        VideoInformationState.FromVideoException(new VideoInformationException()));
                }
            }
            else if (videoInformation.Provider.ToLowerInvariant() == "limelightv2")
            {
                videoInformationState.ShortName = videoInformation.Options["shortName"];
                videoInformationState.Version = videoInformation.Options["version"];

                _videoInformationSubject.OnNext(VideoInformationState.FromVideoInformation(videoInformationState));
            }
            else if (videoInformation.Provider.ToLowerInvariant() == "millicast")
            {
                try
                {
                    // The subscribe call uses the account id from options together with the stream
                    // identifier and access token; the resulting JWT and websocket URL go to the
                    // player.
                    var millicastSubscribeResponse = await _apiClient.ExecuteAsync(
                        new MillicastSubscribeRequest(videoInformation.Options["millicastAccountId"], videoInformation.ExternalIdentifier, videoInformation.AccessToken));

                    videoInformationState.Jwt = millicastSubscribeResponse.DeserializedResponse.Data.Jwt;
                    videoInformationState.WsUrl = millicastSubscribeResponse.DeserializedResponse.Data.WsUrl;
                    _videoInformationSubject.OnNext(VideoInformationState.FromVideoInformation(videoInformationState));
                }
                catch
                {
                    _videoInformationSubject.OnNext(
                        VideoInformationState.FromVideoException(new VideoInformationException()));
                }
            }
            else
            {
                _videoInformationSubject.OnNext(
                    VideoInformationState.FromVideoException(new ProviderNotSupportedException()));
            }
        }

        /// <summary>
        /// Publishes a disconnect state that stays current until the next
        /// UpdateVideoInformationAsync call replaces it.
        /// </summary>
        public void OnPlayerDisconnected()
        {
            _videoInformationSubject.OnNext(
                VideoInformationState.FromVideoException(new PlayerDisconnectedException()));
        }
    }
}
