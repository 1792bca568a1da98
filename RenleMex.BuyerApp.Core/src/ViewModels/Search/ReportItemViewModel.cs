/*
 * Turns a report category into display values: an item type from its key, plus a primary count, an
 * optional second count and their colours.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class ReportItemViewModel
    {
        private AssuredReportCategoryItem _categoryItem;

        public ReportItemViewModel(AssuredReportCategoryItem categoryItem)
        {
            _categoryItem = categoryItem;
        }

        private ItemColor ItemSeverity => ItemColorFactory.FromRaw(_categoryItem.SeverityCode);

        public ItemColor PrimaryCountColor => HasSecondCount ? ItemColor.Amber : ItemSeverity;
        public ItemType Type => ItemTypeFactory.FromRaw(_categoryItem.Key);

        /// <summary>
        /// Example: a red item with 2 amber and 1 red has a second count, so the primary count is
        /// amber 2 and the second count is red 1. With no amber, the item stays red and shows its
        /// red count. Amber items show their amber count, and other colours show 0.
        /// </summary>
        public int PrimaryCount => PrimaryCountColor switch
        {
            ItemColor.Red => (_categoryItem.NumberOfAmber > 0) ? _categoryItem.NumberOfAmber : _categoryItem.NumberOfRed,
            ItemColor.Amber => _categoryItem.NumberOfAmber,
            _ => 0,
        };

        public int SecondCount => HasSecondCount ? _categoryItem.NumberOfRed : 0;

        public bool HasSecondCount => ItemSeverity == ItemColor.Red && _categoryItem.NumberOfAmber > 0;
    }
}
