namespace RenleMex.BuyerApp.Core.Extensions
{
    using System.Linq;
    using RenleMex.ApiClient.Data;
    using RenleMex.BuyerApp.Api.Data.BuyerApi;

    /// <summary>
    /// The invoice results extensions.
    /// </summary>
    public static class InvoiceResultsExtensions
    {
        /// <summary>
        /// Checks whether this collection has next page link
        /// </summary>
        /// <param name="invoiceResults">The invoiceResults.</param>
        /// <returns>true/false</returns>
        public static bool HasNextPageLink(this InvoiceResults invoiceResults)
        {
            // The "next" rel is matched case-insensitively. A null Links or a link with a null Rel
            // throws.
            return invoiceResults.Links.Any(link => link.Rel.ToLowerInvariant() == "next");
        }

        /// <summary>
        /// Gets the next page link
        /// </summary>
        /// <param name="invoiceResults">The invoiceResults.</param>
        /// <returns>The link</returns>
        public static Link GetNextPageLink(this InvoiceResults invoiceResults)
        {
            // Single throws when there is no "next" link or when there are several, so check
            // HasNextPageLink first.
            return invoiceResults.Links.Single(link => link.Rel.ToLowerInvariant() == "next");
        }
    }
}
