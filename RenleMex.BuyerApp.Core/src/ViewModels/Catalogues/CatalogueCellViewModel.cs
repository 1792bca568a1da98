/*
 * Turns one sale catalogue into the display strings and flags of a list cell. The constructor
 * computes every value once from the catalogue, so a cell is a snapshot and must be rebuilt to
 * show new data.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Catalogues
{ 
    public class CatalogueCellViewModel
    {
        internal CatalogueCellViewModel(SaleCatalogue catalogue)
        {
            // Must be assigned first, because both Format methods read Catalogue.
            Catalogue = catalogue;

            AuctionCentreName = Catalogue.BranchName;
            AuctionCentreStatus = FormatAuctionCentreStatus();
            Details = FormatDetails();
            ShouldGrayOutDetailsLabel = !Catalogue.HasLotsAvailable;
            ShouldColorSubtitleLabelGreen = Catalogue.BranchInProgress;
        }

        public string AuctionCentreName { get; }

        public string AuctionCentreStatus { get; }

        public string Details { get; }

        public bool ShouldGrayOutDetailsLabel { get; }

        public bool ShouldColorSubtitleLabelGreen { get; }

        internal SaleCatalogue Catalogue { get; }
        
        private string FormatAuctionCentreStatus()
        {
            // A first-sale time shows only when the date has time information and the branch is
            // not in progress. A running branch shows the in-progress text only while lots remain.
            // Every other case yields an empty status.
            if (Catalogue.FirstSaleDate.HasTimeInformation() && !Catalogue.BranchInProgress)
            {
                var formattedStartTime = VehicleInformationFormatter.FormatSaleTime(Catalogue.FirstSaleDate);

                return string.Format(AppResources.CatalogueFirstSale, formattedStartTime);
            }
            else if (Catalogue.BranchInProgress && Catalogue.LotsAvailable > 0)
            {
                return AppResources.CatalogueSalesInProgress;
            }

            return string.Empty;
        }

        /// <summary>
        /// Checked in order: zero lots wins over in-progress, and the singular text is reached only
        /// when the branch is not running. For example, 1234 lots in progress give "1,234" under an
        /// English culture, because n0 groups digits by the current culture.
        /// </summary>
        private string FormatDetails()
        {
            if (Catalogue.LotsAvailable == 0)
            {
                return AppResources.NoSales;
            }

            if (Catalogue.BranchInProgress)
            {
                return string.Format(
                    AppResources.CataloguesNumberOfVehiclesRemaining,
                    $"{Catalogue.LotsAvailable:n0}");
            }

            if (Catalogue.LotsAvailable == 1)
            {
                return string.Format(AppResources.CataloguesNumberOfVehiclesSingular, 1);
            }

            return string.Format(
                AppResources.CataloguesNumberOfVehiclesPlural,
                $"{Catalogue.LotsAvailable:n0}");
        }
    }
}
