/*
 * Picks the drawable id for a collections manage option by its OptionType. Collection, Bid and
 * PlaceBid each have an icon; any other type returns default, which is 0, the value Android treats
 * as no resource.
 */
using RenleMex.BuyerApp.Core.ViewModels.Collections;

namespace RenleMex.BuyerApp.Droid.Extensions
{
    public static class CollectionsManageOptionViewModelExtensions
    {
        public static int GetManageOptionDrawableId(this CollectionsManageOptionViewModel self)
        {
            switch (self.OptionType)
            {
                case CollectionsManageOptionViewModel.Type.Collection:
                    return Resource.Drawable.edit_exit_check_icn;
                case CollectionsManageOptionViewModel.Type.Bid:
                    return Resource.Drawable.edit_exit_bid_icn;
                case CollectionsManageOptionViewModel.Type.PlaceBid:
                    return Resource.Drawable.edit_bid_now_icn;
            }

            return default;
        }
    }
}
