/*
 * Describes one option in the manage-collection menu, pairing a kind, a localized title and
 * explanatory text with a callback. The Edit, Cancel and View factories are the only way to set
 * the kind and texts. Cancel also builds its text from the cancellation notice in hours.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class CollectionsManageOptionViewModel
    {
        public Type OptionType { get; private set; }

        public string OptionTitle { get; private set; }

        public string OptionInfo { get; private set; }

        public Action OnSelected { get; internal set; }

        public static CollectionsManageOptionViewModel Edit(Action onSelected)
        {
            return new CollectionsManageOptionViewModel
            {
                OptionType = Type.Edit,
                OptionTitle = AppResources.ManageCollectionEditBookingTitle,
                OptionInfo = AppResources.ManageCollectionEditBookingText,
                OnSelected = onSelected
            };
        }

        public static CollectionsManageOptionViewModel Cancel(Action onSelected, int cancellationHours)
        {
            // A value of 1 uses the singular resource as it is. Any other value, including 0, is
            // formatted into the plural text; for example, 24 gives the plural text with 24. The
            // result is then inserted into the cancel description.
            var cancellationHoursText = cancellationHours == 1 ? AppResources.CancellationHoursSingular : string.Format(AppResources.CancellationHoursPlural, cancellationHours);
            return new CollectionsManageOptionViewModel
            {
                OptionType = Type.Cancel,
                OptionTitle = AppResources.ManageCollectionCancelBookingTitle,
                OptionInfo = string.Format(AppResources.ManageCollectionCancelBookingText, cancellationHoursText),
                OnSelected = onSelected
            };
        }

        public static CollectionsManageOptionViewModel View(Action onSelected)
        {
            return new CollectionsManageOptionViewModel
            {
                OptionType = Type.View,
                OptionTitle = AppResources.ManageCollectionViewBookingTitle,
                OptionInfo = AppResources.ManageCollectionViewBookingText,
                OnSelected = onSelected
            };
        }

        /// <summary>
        /// Declares more kinds than the factories here create.
        /// </summary>
        public enum Type
        {
            Edit, Cancel, View, Collection, Bid, PlaceBid
        }
    }
}
