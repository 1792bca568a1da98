/*
 * Holds one footer toggle of a range filter: its labels, the query key it writes, whether it
 * belongs to the filter query, its default and the user's current state. Each setter goes through
 * MVVM Light's Set, so bound views are notified. The first constructor copies a toggle definition
 * plus the state read from the search query, and the second sets only the two labels, leaving the
 * key null and both booleans false.
 */
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class RangeFooterToggleViewModel : ViewModelBase
    {
        // Initializer for new toggles
        public RangeFooterToggleViewModel(Views.Navigation.RangeFacetToggle toggle, bool toggleState)
        {
            _title = toggle.TitleText;
            _bottomLabel = toggle.BottomLabelText;
            _queryKey = toggle.QueryKey;
            _isPartOfBq = toggle.IsPartOfBq;
            _isChecked = toggleState;
            _defaultValue = toggle.DefaultValue;
            _displayValue = toggle.DisplayValue;
        }

        // Initializer for test stubs
        public RangeFooterToggleViewModel(string title, string bottomLabel)
        {
            _title = title;
            _bottomLabel = bottomLabel;
        }

        private string _title;
        private string _bottomLabel;
        private string _queryKey;
        private string? _displayValue;
        private bool _isPartOfBq;
        private bool _isChecked;
        /// <summary>
        /// The range screen compares this default with ToggleState and sends a value only when they
        /// differ.
        /// </summary>
        private bool _defaultValue;

        public string ToggleLabel
        {
            get => _title;
            set => Set(ref _title, value);
        }

        public string? DisplayValue
        {
            get => _displayValue;
            set => Set(ref _displayValue, value);
        }

        public string BottomLabel
        {
            get => _bottomLabel;
            set => Set(ref _bottomLabel, value);
        }

        public string QueryKey
        {
            get => _queryKey;
            set => Set(ref _queryKey, value);
        }

        // The users selected state
        public bool ToggleState
        {
            get => _isChecked;
            set => Set(ref _isChecked, value);
        }

        // The default state of the toggle
        public bool DefaultValue
        {
            get => _defaultValue;
            set => Set(ref _defaultValue, value);
        }

        public bool IsPartOfBq
        {
            get => _isPartOfBq;
            set => Set(ref _isPartOfBq, value);
        }

        /// <summary>
        /// The bottom text is hidden when the label is null or empty.
        /// </summary>
        public bool ShouldDisplayBottomText => !string.IsNullOrEmpty(BottomLabel);
    }
}
