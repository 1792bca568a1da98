using System.Globalization;
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using Xunit;

namespace RenleMex.BuyerApp.Tests.Core
{
    public class ResourcesTests
    {
        [Fact]
        public void AppResources_FormatsDeliveryFooterWithItsArgumentsInPlace()
        {
            AppResources.Culture = CultureInfo.InvariantCulture;

            // As DeliveryVehicleCellViewModel builds the out-for-delivery footer.
            var footer = string.Format(AppResources.OutForDeliveryFooterMessageFormat,
                AppResources.DeliveriesOutForDeliveryText, "AB1 2CD", "12/05/2025");

            Assert.Equal("Out for delivery to AB1 2CD, arriving 12/05/2025", footer);
        }

        [Fact]
        public void AppConfiguration_Current_PointsEveryUrlAtLoopback()
        {
            var configuration = AppConfiguration.Current;

            var urls = new List<string>
            {
                configuration.SsoUri, configuration.AuctionViewBaseUrl, configuration.LiveOnlineBaseUrl,
                configuration.NotificationsApiBaseUrl, configuration.DeepLinkSearchResultsUrl,
                configuration.ForgotPasswordLink, configuration.RegisterLink, configuration.LiveOnlineLoginUrl
            };
            urls.AddRange(configuration.DiscoveryEndpointPaths.Values);
            urls.AddRange(configuration.LiveOnlineDiscoveryCache["liveonline"].Values.Select(link => link.Href));

            Assert.Equal(new[] { "buyer", "liveonline", "notifications" }, configuration.DiscoveryEndpointPaths.Keys.OrderBy(key => key));
            Assert.All(urls, url => Assert.True(new Uri(url).IsLoopback, url));

            var socket = configuration.BuildLiveOnlineConnectToSaleUri("S1");
            Assert.Equal("wss", socket.Scheme);
            Assert.True(socket.IsLoopback);
            Assert.Contains("saleNumber=S1", socket.Query);
        }
    }
}
