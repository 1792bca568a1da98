/*
 * Holds a list of selectable tabs and tracks the selected one, keeping each tab's IsSelected flag
 * in step with the selection.
 */
using RenleMex.BuyerApp.Core.Collections;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RenleMex.BuyerApp.Core.ViewModels
{
    public class SingleSelectionTabViewModel : ObservableObject
    {
        private SelectableTabViewModel _selectedValue;
        public SelectableTabViewModel SelectedValue
        {
            get => _selectedValue;
            set
            {
                // Reassigning the same tab is ignored. Otherwise the old tab is deselected before
                // SetProperty raises the change, and the new tab is selected after it.
                if (value == _selectedValue)
                    return;
                if (_selectedValue != null)
                    _selectedValue.IsSelected = false;
                SetProperty(ref _selectedValue, value);
                if (_selectedValue != null)
                    _selectedValue.IsSelected = true;
            }
        }

        /// <summary>
        /// Gives -1 when the selection is null or not in Values.
        /// </summary>
        public int SelectedIndex => Values.IndexOf(SelectedValue);

        public static SingleSelectionTabViewModel FromValues(params SelectableTabViewModel[] options)
        {
            var ssvm = new SingleSelectionTabViewModel();
            ssvm.Values.Reset(options);
            // Selects the first option, so at least one option is required and an empty array
            // throws.
            ssvm.SelectedValue = options[0];
            return ssvm;
        }

        public SmartObservableCollection<SelectableTabViewModel> Values { get; } =
            new SmartObservableCollection<SelectableTabViewModel>();
    }
}
