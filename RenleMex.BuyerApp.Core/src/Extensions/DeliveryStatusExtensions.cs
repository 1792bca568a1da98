/*
 * Translates the API's VehicleDeliveryStatus into the nested status enum of
 * DeliveryVehicleCellViewModel, so delivery cells depend only on view-model types. Each named
 * status maps one-to-one onto the view-model member with the same name, and anything else becomes
 * Unknown.
 */
namespace RenleMex.BuyerApp.Core.Extensions
{
    using RenleMex.BuyerApp.Api.Data.BuyerApi;
    using RenleMex.BuyerApp.Core.ViewModels.Deliveries;

    /// <summary>
    /// Extension methods for the <see cref="VehicleDeliveryStatus"/> enumeration.
    /// </summary>
    public static class DeliveryStatusExtensions
    {
        /// <summary>
        /// Gets the delivery status view model.
        /// </summary>
        /// <param name="status">The status.</param>
        /// <returns>The view model status.</returns>
        public static DeliveryVehicleCellViewModel.DeliveryStatusViewModel GetDeliveryStatusViewModel(this VehicleDeliveryStatus status)
        {
            // Each case returns at once, so order is irrelevant. A new status must get its own
            // case here, or its cells silently show as Unknown.
            switch (status)
            {
                case VehicleDeliveryStatus.GeneratingInvoice:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.GeneratingInvoice;
                case VehicleDeliveryStatus.AwaitingPayment:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.AwaitingPayment;
                case VehicleDeliveryStatus.AwaitingConfirmation:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.AwaitingConfirmation;
                case VehicleDeliveryStatus.PaymentRequired:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.PaymentRequired;
                case VehicleDeliveryStatus.AwaitingScheduling:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.AwaitingScheduling;
                case VehicleDeliveryStatus.DeliveryConfirmed:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.DeliveryConfirmed;
                case VehicleDeliveryStatus.OutForDelivery:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.OutForDelivery;
                case VehicleDeliveryStatus.Delayed:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Delayed;
                case VehicleDeliveryStatus.Delivered:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Delivered;
                case VehicleDeliveryStatus.Cancelled:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Cancelled;
                // Catches any VehicleDeliveryStatus member without a case above, and any undefined
                // integer cast to the enum. These give Unknown instead of throwing, so a status
                // the app doesn't recognise still yields a displayable cell.
                default:
                    return DeliveryVehicleCellViewModel.DeliveryStatusViewModel.Unknown;
            }
        }
    }
}
