/*
 * Builds the sort picker for sundry invoices from four titled groups, each holding a descending
 * and an ascending option with a string key. The constructor selects the option whose key matches
 * the incoming Input, or the first option of the first group if none matches, and then loads the
 * groups into the bound collection. Selection changes clear IsSelected on the old option and set
 * it on the new one. Apply passes the chosen key to the navigation service, and cancel asks it to
 * dismiss.
 */
using System.Collections.Generic;
using System.Linq;
using RenleMex.BuyerApp.Core.Collections;
using RenleMex.BuyerApp.Core.Resx;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;

namespace RenleMex.BuyerApp.Core.ViewModels.Sundry;

public partial class SundryInvoicesSortViewModel : ObservableObject
{
    /// <summary>
    /// Written only through the SelectedSortOption setter, which also keeps the options' IsSelected
    /// flags in step.
    /// </summary>
    private SundryInvoiceSortOptionViewModel _selectedSortOption;

    public SundryInvoicesSortViewModel(Input input) 
    {
        var groups = new List<ObservableGroupCollection<SundryInvoiceSortOptionGroupViewModel, SundryInvoiceSortOptionViewModel>>
        {
            CreateGroup(AppResources.SundryInvoiceSortOptionIssueDate,
                ("InvoiceDateDescending", AppResources.SortValueNewest), ("InvoiceDateAscending", AppResources.SortValueOldest)),
            CreateGroup(AppResources.SundryInvoiceSortOptionDueDate,
                ("InvoiceDueDateDescending", AppResources.SortValueClosest), ("InvoiceDueDateAscending", AppResources.SortValueOldest)),
            CreateGroup(AppResources.SundryInvoiceSortOptionInvoiceTotal,
                ("InvoiceTotalAmountDescending", AppResources.SortValueHighest), ("InvoiceTotalAmountAscending", AppResources.SortValueLowest)),
            CreateGroup(AppResources.SundryInvoiceSortOptionInvoiceDue,
                ("InvoiceUnpaidAmountDescending", AppResources.SortValueHighest), ("InvoiceUnpaidAmountAscending", AppResources.SortValueLowest))
        };

        // Searches every option in every group by key. A null or unknown SelectedOption matches
        // nothing, so groups[0][0] is chosen, which is the "InvoiceDateDescending" option.
        SelectedSortOption = groups.SelectMany(group => group).FirstOrDefault(it => it.Key == input.SelectedOption) 
                             ?? groups[0][0];
        
        // The options already carry their IsSelected flag when the groups are loaded here.
        SortOptionViewModels.Reset(groups);
    }

    public SmartObservableCollection<ObservableGroupCollection<SundryInvoiceSortOptionGroupViewModel, SundryInvoiceSortOptionViewModel>> SortOptionViewModels { get; } = new();

    public INavigationService NavigationService { get; set; }
    public string Title => AppResources.SortByGroupTitle;
    public string CancelButtonTitle => AppResources.Cancel;
    public string ApplyButtonTitle => AppResources.SundryInvoiceApplySortButtonTitle;
    
    public SundryInvoiceSortOptionViewModel SelectedSortOption
    {
        get => _selectedSortOption;
        // Clears the old flag before setting the new one, so choosing the same option again ends
        // with it still selected. A null value keeps and re-flags the current option, so the
        // property never returns to null once it has been set.
        set
        {
            if (_selectedSortOption != null)
            {
                _selectedSortOption.IsSelected = false;
            }

            if (value != null)
            {
                _selectedSortOption = value;
            }

            if (_selectedSortOption != null)
            {
                _selectedSortOption.IsSelected = true;
            }
        }
    }
    
    [RelayCommand]
    private void OnSortOptionSelected(SundryInvoiceSortOptionViewModel viewModel)
    {
        SelectedSortOption = viewModel;
    }

    [RelayCommand]
    private void OnApplySort()
    {
        // SelectedSortOption is set in the constructor and cannot go back to null, so Key can be
        // read here. Nothing happens if no navigation service has been assigned.
        NavigationService?.OnSortOptionApplied(SelectedSortOption.Key);
    }

    [RelayCommand]
    private void OnCancel()
    {
        NavigationService?.OnDismiss();
    }
    
    /// <summary>
    /// Adds the options in argument order, so each group above lists its descending option first.
    /// </summary>
    private ObservableGroupCollection<SundryInvoiceSortOptionGroupViewModel, SundryInvoiceSortOptionViewModel> CreateGroup(string title, params (string key, string title)[] options)
    {
        var group = new ObservableGroupCollection<SundryInvoiceSortOptionGroupViewModel, SundryInvoiceSortOptionViewModel>(new SundryInvoiceSortOptionGroupViewModel(title));

        foreach (var option in options)
        {
            group.Add(new SundryInvoiceSortOptionViewModel(option.key, option.title));
        }

        return group;
    }
    
    public class Input
    {
        /// <summary>
        /// The incoming value is compared with option keys such as "InvoiceTotalAmountAscending".
        /// </summary>
        [JsonProperty("SelectedOption")] public string SelectedOption { get; set; }
    }

    public interface INavigationService
    {
        /// <summary>
        /// Receives one of the eight option keys defined in the constructor.
        /// </summary>
        void OnSortOptionApplied(string selectedSortOption);
        void OnDismiss();
    }
}

public class SundryInvoiceSortOptionGroupViewModel
{
    public SundryInvoiceSortOptionGroupViewModel(string title)
    {
        Title = title;
    }

    public string Title { get; }
}

public partial class SundryInvoiceSortOptionViewModel : ObservableObject
{
    /// <summary>
    /// The generated IsSelected property raises change notifications when the sort view model flips
    /// it.
    /// </summary>
    [ObservableProperty] private bool _isSelected;
    
    public SundryInvoiceSortOptionViewModel(string key, string title)
    {
        Key = key;
        Title = title;
    }

    public string Key { get; }
    public string Title { get; }
}
