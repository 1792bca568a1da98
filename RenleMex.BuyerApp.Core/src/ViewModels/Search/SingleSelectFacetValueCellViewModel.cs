/*
 * One tappable value in a single-select facet list, holding a display name, count text and content
 * id. Only IsSelected raises change notifications, so later edits to the other properties are not
 * announced to bound views.
 */
using GalaSoft.MvvmLight;

namespace RenleMex.BuyerApp.Core.ViewModels.Search
{
    public class SingleSelectFacetValueCellViewModel : ViewModelBase, IFacetValueCellViewModel
    {
        public SingleSelectFacetValueCellViewModel()
        {
        }
        
        public SingleSelectFacetValueCellViewModel(string name, string totalCount, bool isSelected, string contentId)
        {
            Name = name;
            Count = totalCount;
            ContentId = contentId;
            IsSelected = isSelected;
        }

        public string Name { get; set; }
        public string Count { get; set; }
        
        private bool _isSelected;

        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        public string ContentId { get; set; }
    }
}
