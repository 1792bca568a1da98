/*
 * Holds the entry state of the address book flow. From the input it decides whether the user
 * starts by picking an existing address or by creating one, and it forwards a chosen address to
 * its navigation service. AddressResult and Input are the data passed out and in;
 * AddAddressViewModel reads the sale code and vehicle identifiers from Input when it fetches.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Deliveries
{
    public class AddressBookViewModel : ViewModelBase
    {
        public AddressBookViewModel(Input input)
        {
            // Any address in the input means selecting; an empty list means creating one.
            OpeningReason = input.Addresses.Any() ? Reason.SelectAddress : Reason.CreateAddress;
        }

        public Reason OpeningReason { get; }

        public INavigationService NavigationService { get; set; }

        public void UpdateWithAddress(AddressResult result)
        {
            NavigationService?.DismissWithAddress(result);
        }

        public class AddressResult
        {
            public AddressResult(DeliveryAddress deliveryAddress, bool isExistingAddress)
            {
                DeliveryAddress = deliveryAddress;
                IsExistingAdress = isExistingAddress;
            }

            public DeliveryAddress DeliveryAddress { get; }

            public bool IsExistingAdress { get; }
        }

        public class Input
        {
            public List<DeliveryAddress> Addresses { get; set; }

            public string SaleCode { get; set; }

            public string VehicleIdentifiers { get; set; }
        }

        public interface INavigationService
        {
            void DismissWithAddress(AddressResult result);

            void CancelAddAddress();
        }

        public enum Reason
        {
            SelectAddress,
            CreateAddress,
        }
    }
}
