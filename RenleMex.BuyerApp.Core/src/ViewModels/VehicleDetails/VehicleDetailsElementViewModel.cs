/*
 * Holds one row of vehicle details: a title, an optional icon and an optional value. Constructors
 * that take a value swap "-" for null or empty input. The header-only constructors leave the value
 * null, and one of them also leaves the icon null.
 */
using RenleMex.BuyerApp.Api.Data.BuyerApi;

namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails
{
	public class VehicleDetailsElementViewModel
	{
		/// <summary>
		/// The model must not be null, because Label and Information are read directly.
		/// </summary>
		public VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel icon, VehicleDetailsItem model)
		{
			EntryTitle = model.Label;
			Icon = icon;

			EntryValue = string.IsNullOrEmpty(model.Information) ? "-" : model.Information;
		}

		public VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel icon, string header, string value)
		{
			EntryTitle = header;
			Icon = icon;
			EntryValue = string.IsNullOrEmpty(value) ? "-" : value;
		}

		public VehicleDetailsElementViewModel(string header)
		{
			EntryTitle = header;
		}

		public VehicleDetailsElementViewModel(VehicleDetailsElementIconViewModel icon, string header)
		{
			EntryTitle = header;
			Icon = icon;
		}

		public string EntryTitle { get; }

		public VehicleDetailsElementIconViewModel Icon { get; }

		public string EntryValue { get; }
	}
}
