/*
 * Describes one tappable row: its type, localized title and info text, and the action to run when
 * selected. Factories exist only for the four status types; the other Type values have none in
 * this class.
 */
using System;
using RenleMex.BuyerApp.Core.Resx;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class DeliveryEntryViewModel
    {
        public enum Type
        {
            Requested,
            Scheduled,
            Delivered,
            Cancelled,
            EntryPoint,
            Destination,
            Vehicle,
            FolderDelivery
        }

        /// <summary>
        /// Private setters mean these values are set only through the factory object initializers
        /// below.
        /// </summary>
        public Type EntryType { get; private set; }

        public string EntryTitle { get; private set; }

        public string EntryInfo { get; private set; }

        /// <summary>
        /// The internal setter lets code in the same assembly replace the callback after creation.
        /// The factories store whatever action is passed, including null.
        /// </summary>
        public Action OnSelected { get; internal set; }

        /// <summary>
        /// Title and info are copied from AppResources when the entry is created, so existing
        /// entries keep the strings resolved at that moment.
        /// </summary>
        public static DeliveryEntryViewModel Requested(Action onTapped) => new DeliveryEntryViewModel
        {
            EntryType = Type.Requested,
            EntryTitle = AppResources.DeliveriesRequestedTitle,
            EntryInfo = AppResources.DeliveriesRequestedText,
            OnSelected = onTapped
        };

        public static DeliveryEntryViewModel Scheduled(Action onTapped) => new DeliveryEntryViewModel
        {
            EntryType = Type.Scheduled,
            EntryTitle = AppResources.DeliveriesScheduledTitle,
            EntryInfo = AppResources.DeliveriesScheduledText,
            OnSelected = onTapped
        };

        public static DeliveryEntryViewModel Delivered(Action onTapped) => new DeliveryEntryViewModel
        {
            EntryType = Type.Delivered,
            EntryTitle = AppResources.DeliveriesDeliveredTitle,
            EntryInfo = AppResources.DeliveriesDeliveredText,
            OnSelected = onTapped
        };

        public static DeliveryEntryViewModel Cancelled(Action onTapped) => new DeliveryEntryViewModel
        {
            EntryType = Type.Cancelled,
            EntryTitle = AppResources.DeliveriesCancelledTitle,
            EntryInfo = AppResources.DeliveriesCancelledText,
            OnSelected = onTapped
        };
    }
}
