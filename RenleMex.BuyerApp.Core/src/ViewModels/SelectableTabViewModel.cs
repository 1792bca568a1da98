/*
 * Bindable state for one tab: the toolkit generates change-notifying IsSelected, Title and
 * TabIndentifier properties from these fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace RenleMex.BuyerApp.Core.ViewModels;

public partial class SelectableTabViewModel : ObservableObject
{
    public SelectableTabViewModel()
    {
    }

    [ObservableProperty]
    bool _isSelected;

    [ObservableProperty]
    string _title;

    [ObservableProperty]
    int _tabIndentifier;
}
