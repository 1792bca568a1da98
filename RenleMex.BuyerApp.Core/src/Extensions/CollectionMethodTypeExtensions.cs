/*
 * Turns collection method values from two sources, the view model's enum and the buyer API's enum,
 * into the same localized titles, so a screen shows one name whichever type it holds. The two
 * overloads mirror each other case for case.
 */
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.Collections;
using BuyerApiCollectionType = RenleMex.BuyerApp.Api.Data.BuyerApi.CollectionType;


namespace RenleMex.BuyerApp.Core.Extensions
{
    public static class CollectionMethodTypeExtensions
    {
        /// <summary>
        /// Unknown method types fall back to the driver title.
        /// </summary>
        public static string GetCollectionMethodName(this CollectionSummaryViewModel.CollectionMethodType collectionMethodType)
        {
            switch (collectionMethodType)
            {
                case CollectionSummaryViewModel.CollectionMethodType.Driver:
                    return AppResources.CollectionDriverTitle;
                case CollectionSummaryViewModel.CollectionMethodType.SingleTransporter:
                    return AppResources.CollectionSingleTransporterTitle;
                case CollectionSummaryViewModel.CollectionMethodType.MultiTransporter:
                    return AppResources.CollectionMultiTransporterTitle;
                default:
                    return AppResources.CollectionDriverTitle;
            }
        }

        /// <summary>
        /// Overload for values taken straight from the buyer API. A member added to either enum
        /// needs a case in both switches, or the two sources show different titles.
        /// </summary>
        public static string GetCollectionMethodName(this BuyerApiCollectionType collectionMethodType)
        {
            switch (collectionMethodType)
            {
                case BuyerApiCollectionType.Driver:
                    return AppResources.CollectionDriverTitle;
                case BuyerApiCollectionType.SingleTransporter:
                    return AppResources.CollectionSingleTransporterTitle;
                case BuyerApiCollectionType.MultiTransporter:
                    return AppResources.CollectionMultiTransporterTitle;
                // Unlisted API values show the driver title instead of throwing.
                default:
                    return AppResources.CollectionDriverTitle;
            }
        }
    }
}
