/*
 * Application settings read once from an embedded JSON resource and exposed through Current, a
 * lazily created static instance. Properties marked JsonProperty come from the file, while fixed
 * values and most web links are computed, many by appending a path to AuctionViewBaseUrl. After
 * deserialization, a callback derives the live-online login URL and a cache of endpoint links from
 * LiveOnlineBaseUrl. BuildLiveOnlineConnectToSaleUri turns that base into a websocket URI for one
 * sale.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Web;
using RenleMex.ApiClient.Data;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.Configuration
{
    public class AppConfiguration : IAppConfiguration
    {
        /// <summary>
        /// Json.NET fills these private setters because of the JsonProperty attribute, and the JSON
        /// keys must match the property names exactly.
        /// </summary>
        [JsonProperty(nameof(SsoUri))]
        public string SsoUri { get; private set; }

        [JsonProperty(nameof(AuctionViewBaseUrl))]
        public string AuctionViewBaseUrl { get; private set; }

        [JsonProperty(nameof(DiscoveryEndpointPaths))]
        public Dictionary<string, string> DiscoveryEndpointPaths { get; private set; }

        [JsonProperty(nameof(ClientId))]
        public string ClientId { get; private set; }

        [JsonProperty(nameof(ClientSecret))]
        public string ClientSecret { get; private set; }

        public string Scope => "openid profile email roles bcaapi";

        public int UpNextRefreshTimeInSeconds => 15;

        public int NotesMaximumLength => 500;

        public int VehicleListOperationAnimationDurationMilliseconds => 300;

        [JsonProperty(nameof(ForgotPasswordLink))]
        public string ForgotPasswordLink { get; private set; }

        [JsonProperty(nameof(RegisterLink))]
        public string RegisterLink { get; private set; }

        [JsonProperty(nameof(Environment))]
        public string Environment { get; private set; }

        [JsonProperty(nameof(PaymentCookieDomain))]
        public string PaymentCookieDomain { get; private set; }

        /// <summary>
        /// The links are built by plain concatenation, so AuctionViewBaseUrl needs no trailing
        /// slash to avoid a double slash.
        /// </summary>
        public string TermsAndConditionsLink => AuctionViewBaseUrl + "/legal/terms-conditions";

        public string EVBatteryExplainedLink => AuctionViewBaseUrl + "/buy/ev-battery-grading";

        public string EVBatteryTermsAndConditionsLink => AuctionViewBaseUrl + "/legal/terms-conditions/ev-battery-grading-terms";

        public string HpiTermsAndConditionsLink => AuctionViewBaseUrl + "/legal/terms-conditions/conditions-of-entry-and-sale";

        public string LiveSaleTermsAndConditionsLink => AuctionViewBaseUrl + "/About-Us/Terms-and-Conditions/";

        public string PrivacyPolicyLink => AuctionViewBaseUrl + "/legal/privacy-policy";

        public string StorageFeesLink => AuctionViewBaseUrl + "/buy/paying-with-obrovio";

        public string DeliveriesFaqLink => AuctionViewBaseUrl + "/help/vehicle-deliveries";

        public string HelpSupportLink => AuctionViewBaseUrl + "/help";

        public string LiveOnlineInfoLink => AuctionViewBaseUrl + "/services/live-online";

        public string ContactUsLink => AuctionViewBaseUrl + "/contact-us";

        public string RalteMexPurchasesLink => AuctionViewBaseUrl + "/raltemex/dashboard";

        [JsonProperty(nameof(LiveOnlineBaseUrl))]
        public string LiveOnlineBaseUrl { get; private set; }

        [JsonProperty(nameof(NotificationsApiBaseUrl))]
        public string NotificationsApiBaseUrl { get; private set; }

        /// <summary>
        /// Has no JsonProperty, so it is set by OnDeserialized rather than read from the file.
        /// </summary>
        public string LiveOnlineLoginUrl { get; private set; }

        public string LiveOnlineConnectToSaleUrl { get; set; }

        [JsonProperty(nameof(DeepLinkSearchResultsUrl))]
        public string DeepLinkSearchResultsUrl { get; set; }

        public Dictionary<string, Dictionary<string, Link>> LiveOnlineDiscoveryCache { get; private set; }

        public string UpgradeAccountLink => AuctionViewBaseUrl + "/buy/register";

        public string CataloguesWebsocketUri => NotificationsApiBaseUrl + "/saletimelinehub";

        public string AuctionViewSupportUrl => AuctionViewBaseUrl + "/help";

        public string PaymentLinksHostName => "www.vehicle-auctions.example";

        [JsonProperty(nameof(AdobeTargetAppId))]
        public string AdobeTargetAppId { get; private set; }

        [JsonProperty(nameof(RecommendedVehiclesEnabled))]
        public bool RecommendedVehiclesEnabled { get; private set; }

        /// <summary>
        /// The first access runs Read through the Lazy, and later accesses reuse that instance. If
        /// Read throws, the default Lazy rethrows that same exception on each access.
        /// </summary>
        public static IAppConfiguration Current => _current.Value;

        public Uri BuildLiveOnlineConnectToSaleUri(string saleNumber)
        {
            var uriBuilder = new UriBuilder($"{LiveOnlineBaseUrl}/lolapi/v1/saleconnection/connect?X-Atmosphere-tracking-id=0&X-Atmosphere-Framework=2.3.0-javascript&X-Atmosphere-Transport=websocket&Content-Type=application/json&X-atmo-protocol=true".Replace("https", "wss"));

            var query = HttpUtility.ParseQueryString(uriBuilder.Query);
            query["saleNumber"] = saleNumber;
            // The query is parsed, saleNumber is added, and the query is re-encoded, so sale 123
            // ends the query with &saleNumber=123.
            uriBuilder.Query = query.ToString();

            return uriBuilder.Uri;
        }

        private static AppConfiguration Read()
        {
            // The resource name must match the embedded JSON's manifest name; a missing resource
            // makes the StreamReader constructor throw.
            using (var reader = new StreamReader(typeof(AppConfiguration).GetTypeInfo().Assembly.GetManifestResourceStream("RenleMex.BuyerApp.Core.Configuration.Resources.AppConfiguration.json")))
            using (var jsonReader = new JsonTextReader(reader))
            {
                var serializer = new JsonSerializer();
                return serializer.Deserialize<AppConfiguration>(jsonReader);
            }
        }

        private static Lazy<AppConfiguration> _current = new Lazy<AppConfiguration>(Read);

        /// <summary>
        /// Json.NET calls this after it has filled the properties, so LiveOnlineBaseUrl is
        /// available here. The doubled braces leave literal placeholders such as {lotId} in the
        /// links for later substitution.
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            LiveOnlineLoginUrl = $"{LiveOnlineBaseUrl}/lolapi/login";
            LiveOnlineDiscoveryCache = new Dictionary<string, Dictionary<string, Link>>
            {
                ["liveonline"] = new Dictionary<string, Link>
                {
                    ["whoami"] = new Link { Href = $"{LiveOnlineBaseUrl}/lolapi/v1/users/whoami" },
                    ["lotheaderdetails"] = new Link { Href = $"{LiveOnlineBaseUrl}/lolapi/v1/lots/{{lotId}}/header" },
                    ["fetchmessage"] = new Link { Href = $"{LiveOnlineBaseUrl}/lolapi/v1/messages/{{messageId}}" },
                    ["fetchallmessages"] = new Link { Href = $"{LiveOnlineBaseUrl}/lolapi/v1/messages" },
                    ["videoinformation"] = new Link { Href = $"{LiveOnlineBaseUrl}/lolapi/v1/video-endpoints" }
                }
            };
        }
    }
}
