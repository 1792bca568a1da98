namespace RenleMex.BuyerApp.Core.Extensions
{
    using System.Linq;
    using RenleMex.ApiClient.Data;
    using RenleMex.BuyerApp.Api.Data.BuyerApi;

    /// <summary>
    /// The deliveries extensions.
    /// </summary>
    public static class DeliveriesExtensions
    {
        /// <summary>
        /// Checks whether this collection has next page link
        /// </summary>
        /// <param name="deliveries">The deliveries.</param>
        /// <returns>true/false</returns>
        public static bool HasNextPageLink(this DeliveryVehicles deliveries)
        {
            // The "next" rel is matched case-insensitively, so "Next" and "NEXT" also count. A
            // null Links or a link with a null Rel throws here.
            return deliveries.Links.Any(link => link.Rel.ToLowerInvariant() == "next");
        }

        /// <summary>
        /// Gets the next page link
        /// </summary>
        /// <param name="deliveries">The deliveries.</param>
        /// <returns>The link</returns>
        public static Link GetNextPageLink(this DeliveryVehicles deliveries)
        {
            // Single throws if no "next" link exists or if more than one does, so call
            // HasNextPageLink first.
            return deliveries.Links.Single(link => link.Rel.ToLowerInvariant() == "next");
        }
    }
}
