/*
 * Exposes app settings: SSO and client credentials, web links, API and websocket base addresses,
 * timings and feature flags. DeepLinkSearchResultsUrl is the only settable member and
 * BuildLiveOnlineConnectToSaleUri the only method.
 */
using System;
using System.Collections.Generic;
using RenleMex.ApiClient.Data;

namespace RenleMex.BuyerApp.Core.Configuration
{
    public interface IAppConfiguration
    {
        string SsoUri { get; }
        string AuctionViewBaseUrl { get; }
        Dictionary<string, string> DiscoveryEndpointPaths { get; }
        string ClientId { get; }
        string ClientSecret { get; }
        string Scope { get; }
        /// <summary>
        /// Given in seconds, while the animation duration below is in milliseconds.
        /// </summary>
        int UpNextRefreshTimeInSeconds { get; }
        int NotesMaximumLength { get; }
        int VehicleListOperationAnimationDurationMilliseconds { get; }
        string ForgotPasswordLink { get; }
        string RegisterLink { get; }
        string TermsAndConditionsLink { get; }
        string ContactUsLink { get; }
        string HpiTermsAndConditionsLink { get; }
        string LiveSaleTermsAndConditionsLink { get; }
        string RalteMexPurchasesLink { get; }
        string PrivacyPolicyLink { get; }
        string StorageFeesLink { get; }
        string DeliveriesFaqLink { get; }
        string LiveOnlineBaseUrl { get; }
        string LiveOnlineInfoLink { get; }
        string HelpSupportLink { get; }
        string EVBatteryExplainedLink { get; }
        string EVBatteryTermsAndConditionsLink { get; }
        string NotificationsApiBaseUrl { get; }
        string LiveOnlineLoginUrl { get; }
        /// <summary>
        /// The only settable member, so a value can be stored after the configuration is created.
        /// </summary>
        string DeepLinkSearchResultsUrl { get; set; }
        /// <summary>
        /// Two-level lookup from string keys to Link values. The property is get-only, but callers
        /// can still change the dictionaries it returns.
        /// </summary>
        Dictionary<string, Dictionary<string, Link>> LiveOnlineDiscoveryCache { get; }
        /// <summary>
        /// Builds the connect-to-sale address for one sale code.
        /// </summary>
        Uri BuildLiveOnlineConnectToSaleUri(string saleCode);
        string UpgradeAccountLink { get; }
        string CataloguesWebsocketUri { get; }
        string AuctionViewSupportUrl { get; }
        string PaymentLinksHostName { get; }
        string PaymentCookieDomain { get; }
        string Environment { get; }
        string AdobeTargetAppId { get; }
        bool RecommendedVehiclesEnabled { get; }
    }
}
