/*
 * Supplies the fixed texts and purchases link for the status banner cell of the purchase details
 * list. Each property is read afresh from resources or the current app configuration on every
 * access.
 */
using RenleMex.BuyerApp.Core.Configuration;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.RalteMex
{
    public class PurchaseDetailsBannerCellViewModel : ViewModelBase, IPurchaseDetailsCellViewModel
    {
        public string Title => AppResources.PurchaseBannerTitle;

        public string FirstParagraph => AppResources.PurchaseBannerFirstParagraph;

        public string SecondParagraph => AppResources.PurchaseBannerSecondParagraph;

        public string Link => AppConfiguration.Current.RalteMexPurchasesLink;

        public string Placeholder => AppResources.PurchaseBannerLinkPlaceholder;

        public PurchaseDetailsCellType CellType => PurchaseDetailsCellType.StatusBanner;
    }
}
