/*
 * A checkable sort-option row that copies its label and key from a SortOption and keeps a sort
 * direction, Unknown unless one is given. Clone builds a separate cell with the same option,
 * direction and current checked state, so toggling the clone leaves the original unchanged.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class SortOptionCellViewModel : ViewModelBase
    {
        public enum SortDirection
        {
            Ascending,
            Descending,
            Unknown
        }

        internal SortOptionCellViewModel(SortOption sortOption, bool isChecked, SortDirection sortDirection = SortDirection.Unknown)
        {
            SortOption = sortOption;
            Name = sortOption.Label;
            Key = sortOption.Key;
            SortDirectionValue = sortDirection;
            IsChecked = isChecked;
        }

        public string Name { get; }
        public string Key { get; }

        private bool _isChecked;

        public bool IsChecked
        {
            get => _isChecked;
            set => Set(ref _isChecked, value);
        }

        internal SortOption SortOption { get; }
        internal SortDirection SortDirectionValue { get; }

        public SortOptionCellViewModel Clone()
        {
            return new SortOptionCellViewModel(SortOption, IsChecked, SortDirectionValue);
        }
    }
}
