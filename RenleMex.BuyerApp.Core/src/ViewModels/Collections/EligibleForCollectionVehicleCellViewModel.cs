/*
 * Wraps one vehicle eligible for collection as a list cell. All display text is derived once in
 * the constructor. Selection changes are reported through an optional delegate given at
 * construction. Tapping book collection builds a single-vehicle booking input and passes it to a
 * weakly referenced listener, which is skipped if it is absent or has been collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace RenleMex.BuyerApp.Core.ViewModels.Collections
{
    public class EligibleForCollectionVehicleCellViewModel : ViewModelBase
    {
        public interface IEligibleForCollectionVehicleCellListener
        {
            void OnBookCollectionTapped(BookCollectionViewModel.BookCollectionInput bookCollectionInput);
        }

        /// <summary>
        /// Day, abbreviated month and four-digit year. It is formatted with the invariant culture,
        /// so the month abbreviation does not follow the device language.
        /// </summary>
        private const string DateFormat = "dd MMM yyyy";

        private bool _isSelected;
        private Action<EligibleForCollectionVehicleCellViewModel> _onSelected;
        private WeakReference<IEligibleForCollectionVehicleCellListener> _listenerReference;
        public EligibleForCollectionVehicleCellViewModel(CollectionVehicle collectionVehicle,
                                Action<EligibleForCollectionVehicleCellViewModel> onSelected = null,
                                IEligibleForCollectionVehicleCellListener listener = null)
        {
            CollectionVehicle = collectionVehicle;
            _onSelected = onSelected;
            Description = collectionVehicle.PrimaryDescription;
            SelectedVehicleDescription = $"{collectionVehicle.Vrm} {collectionVehicle.PrimaryDescription}";
            RegistrationNumber = collectionVehicle.Vrm;
            // A missing purchase date shows as an empty string rather than a default date.
            SaleDate = collectionVehicle.PurchasedDate != null ?
                                    collectionVehicle.PurchasedDate.Value.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture) :
                                    string.Empty;

            // Uses the first image flagged as master. A null image list or one with no master
            // image gives an empty string.
            ImageLink = collectionVehicle.Images?.FirstOrDefault(image => image.IsMasterImage)?.ImageUri ?? string.Empty;
            BookCollectionButtonTitle = AppResources.BookCollectionButtonTitle;
            RemoveCommand = new RelayCommand(UnselectViewModel);
            BookCollectionCommand = new RelayCommand(BookCollectionTapped);
            _listenerReference = new WeakReference<IEligibleForCollectionVehicleCellListener>(listener);
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            // The callback fires on every assignment, even when the value does not change, so the
            // owner sees each set.
            set
            {
                Set(ref _isSelected, value);
                _onSelected?.Invoke(this);
            }
        }

        public CollectionVehicle CollectionVehicle { get; }

        public string Description { get; }

        public string RegistrationNumber { get; }
        public string SelectedVehicleDescription { get; }

        public string SaleDate { get; }

        public string BookCollectionButtonTitle { get; }

        public string ImageLink { get; }
        public RelayCommand RemoveCommand { get; }

        public RelayCommand BookCollectionCommand { get; }

        private IEligibleForCollectionVehicleCellListener Listener
        {
            get
            {
                _listenerReference.TryGetTarget(out IEligibleForCollectionVehicleCellListener listener);
                return listener;
            }
        }

        /// <summary>
        /// Deselection goes through IsSelected so the owner's selection callback is notified.
        /// </summary>
        private void UnselectViewModel()
        {
            IsSelected = false;
        }

        private void BookCollectionTapped()
        {
            // The booking covers only this vehicle, at the location name it was listed with.
            var bookCollectionInput = new BookCollectionViewModel.BookCollectionInput
            {
                Location = CollectionVehicle.LocationName,
                Vehicles = new List<CollectionVehicle>() { CollectionVehicle }
            };
            Listener?.OnBookCollectionTapped(bookCollectionInput);
        }
    }
}
