/*
 * Cell view model for the live-sale list that shows the vehicle note, copied once from the view
 * input at construction.
 */
using RenleMex.BuyerApp.Core.Views.Navigation;

namespace RenleMex.BuyerApp.Core.ViewModels.LiveSale
{
    public class LiveSaleNotesCellViewModel: ILiveSaleCellViewModel
    {
        public LiveSaleNotesCellViewModel(VehicleDetailsViewInput vehicleDetailsViewInput)
        {
            Note = vehicleDetailsViewInput.Note;
        }
        
        public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.Note;

        public string Note { get; set; }
    }
}
