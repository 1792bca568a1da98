/*
 * A read-only cell that shows an equipment string under the localized Equipment heading. It
 * implements both the vehicle-details and the live-sale cell interfaces and reports the Equipment
 * type to each. It asks for padding below and none above.
 */
using RenleMex.BuyerApp.Core.Resx;
using RenleMex.BuyerApp.Core.ViewModels.LiveSale;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public class VehicleDetailsEquipmentCellViewModel : IVehicleDetailsCellViewModel, ILiveSaleCellViewModel
	{
		#region Constructors
		/// <summary>
		/// Being internal, only this assembly can create one. The string is stored as given, even
		/// if it is null.
		/// </summary>
		internal VehicleDetailsEquipmentCellViewModel(string equipment)
		{
			this._vehicleEquipment = equipment;
		}
		#endregion

		#region Public
		public VehicleDetailsCellType Type
		{
			get
			{
				return VehicleDetailsCellType.Equipment;
			}
		}

		public LiveSaleCellType LiveSaleCellType => LiveSaleCellType.Equipment;

		public string HeaderTitle
		{
			get
			{
				return AppResources.Equipment;
			}
		}

		public string Equipment
		{
			get
			{
				return this._vehicleEquipment;
			}
		}

		public bool ShouldDisplayTopPadding { get; } = false;

		public bool ShouldDisplayBottomPadding { get; } = true;

		#endregion


		#region Private

		private string _vehicleEquipment;

		#endregion
	}
}
