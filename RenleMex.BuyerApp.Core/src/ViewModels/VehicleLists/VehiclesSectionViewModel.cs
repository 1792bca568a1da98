/*
 * Groups vehicle rows under a single calendar day for sectioned lists. It provides a left header
 * label with the day name, or Today or Tomorrow, and a right label with a count of tracked
 * vehicles. The count stays current by subscribing to the item collection's change events.
 * Sections compare and match by date.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Extensions;
using RenleMex.BuyerApp.Core.Resx;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleLists
{
    public class VehiclesSectionViewModel : ViewModelBase, IVehiclesSectionViewModel, IKeyWithObservableItems<VehicleCellViewModel>, IComparable<VehiclesSectionViewModel>, IEquatable<VehiclesSectionViewModel>
    {
        private ObservableCollection<VehicleCellViewModel> _items;

        public VehiclesSectionViewModel(DateTime date)
        {
            // The time of day is stripped so that every section represents a whole day.
            Date = date.Date;
            Items = new ObservableCollection<VehicleCellViewModel>();
        }

        public DateTime Date { get; set; }

        /// <summary>
        /// Swapping the collection moves the change handler from the old collection to the new one,
        /// so the old list stops updating this section. The count label is refreshed on every swap.
        /// </summary>
        public ObservableCollection<VehicleCellViewModel> Items
        {
            get => _items;

            set
            {
                if (_items != null)
                {
                    _items.CollectionChanged -= HandleCollectionChanged;
                }

                _items = value;

                if (_items != null)
                {
                    _items.CollectionChanged += HandleCollectionChanged;
                }

                RaisePropertyChanged(nameof(RightLabelText));
            }
        }

        public string LeftLabelText => FormatDate();

        public string RightLabelText => FormatNumberOfVehicles(Items.Count);

        public int CompareTo(VehiclesSectionViewModel other)
        {
            return Date.CompareTo(other.Date);
        }

        public bool Equals(VehiclesSectionViewModel other)
        {
            // Compares calendar days only. A null other gives a null comparison, which evaluates
            // to false.
            return Date.Date == other?.Date.Date;
        }

        public override int GetHashCode()
        {
            return Date.GetHashCode();
        }

        /// <summary>
        /// Any add, remove, replace or reset in the items changes the count, so the right label is
        /// re-raised.
        /// </summary>
        private void HandleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(RightLabelText));
        }

        private string FormatDate()
        {
            // The invariant culture fixes English day and month names, for example "Tuesday 3
            // Dec". Today's and tomorrow's dates are then replaced by localized words.
            var result = Date.ToString("dddd d MMM", System.Globalization.CultureInfo.InvariantCulture);

            if (Date.Date == DateTime.Today)
            {
                result = AppResources.Today;
            }
            else if (Date.Date == DateTime.Today.AddDays(1))
            {
                result = AppResources.Tomorrow;
            }

            return result;
        }

        private string FormatNumberOfVehicles(int count)
        {
            // Only a count of exactly 1 uses the singular text. Zero and larger counts use the
            // plural.
            return string.Format(count == 1 ? AppResources.VehiclesTrackedSingular : AppResources.VehiclesTrackedPlural, count);
        }
    }
}
