namespace RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

/// <summary>
/// Icons for detail rows. The VehicleType and VehicleColour groups choose an image from the value,
/// and the rest are fixed per row.
/// </summary>
public enum VehicleDetailsElementIconViewModel
{
	/// <summary>
	/// Vehicle type icons come first.
	/// </summary>
	VehicleTypeCar,
	VehicleTypeCaravan,
	VehicleTypeHGV,
	VehicleTypeLCV,
	VehicleTypeMotorbike,
	VehicleTypeMotorhome,
	/// <summary>
	/// Colour icons, including Unknown and Multicolour for values that fit no single colour.
	/// </summary>
	VehicleColourBeige,
	VehicleColourBlack,
	VehicleColourBlue,
	VehicleColourBronze,
	VehicleColourBrown,
	VehicleColourCream,
	VehicleColourGold,
	VehicleColourGreen,
	VehicleColourGrey,
	VehicleColourMaroon,
	VehicleColourMauve,
	VehicleColourMulticolour,
	VehicleColourOrange,
	VehicleColourPink,
	VehicleColourPurple,
	VehicleColourRed,
	VehicleColourSilver,
	VehicleColourTurquoise,
	VehicleColourUnknown,
	VehicleColourViolet,
	VehicleColourWhite,
	VehicleColourYellow,
	/// <summary>
	/// From here on, each icon belongs to one specific detail row.
	/// </summary>
	FuelType,
	Transmission,
	NumberOfDoors,
	NumberOfKeys,
	CO2Emissions,
	NoxEmissions,
	DateOfRegistration,
	LogBook,
	NumberOfOwners,
	VatType,
	ServiceHistory,
	NumberOfServices,
	LastService,
	LastServiceMileage,
	MotExpiry,
	DvsaMileage,
	AdditionalServiceNotes,
	ChangeOfRegistration,
	MajorDamage,
	PoliceTaxi,
	ModifiedVehicle
}
