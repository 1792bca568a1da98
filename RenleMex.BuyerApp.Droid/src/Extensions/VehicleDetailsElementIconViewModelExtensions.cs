/*
 * Maps each vehicle details element icon value to the drawable resource id that shows it. The
 * values cover body styles, fuel, gearbox, equipment and report markers. The mapping is one switch
 * expression with one arm per listed value and a discard arm, so an unknown value never throws and
 * gets 0 instead. The drawables come from the car_details_icon, specification and specifications
 * resource families.
 */
using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;

namespace RenleMex.BuyerApp.Droid.Extensions;

/// <summary>
/// Nothing here reads a context or theme, so the returned ids can be resolved later against any
/// context.
/// </summary>
public static class VehicleDetailsElementIconViewModelExtensions
{
    /// <summary>
    /// Returns 0 for any value without an arm. 0 is not a valid Android resource id, so a caller
    /// that needs an icon has to test for it rather than pass it straight to an image view.
    /// </summary>
    public static int GetIconId(this VehicleDetailsElementIconViewModel self)
    {
        // Some related values resolve to different drawables. Transmission4Wheel uses
        // specification_transmission_4_wheel while FourWD uses
        // specification_transmission_4_wheel_3, and Electrics and Electrics2 also map to separate
        // drawables. Each arm must name a drawable that exists in the generated Resource class or
        // the file will not compile. An enum value added without an arm gets the 0 fallback.
        return self switch
        {
            VehicleDetailsElementIconViewModel.AlloyWheels => Resource.Drawable.car_details_icon_alloy_wheels,
            VehicleDetailsElementIconViewModel.Estate => Resource.Drawable.car_details_icon_estate,
            VehicleDetailsElementIconViewModel.Coupe => Resource.Drawable.car_details_icon_coupe,
            VehicleDetailsElementIconViewModel.Conv => Resource.Drawable.car_details_icon_convertible,
            VehicleDetailsElementIconViewModel.UKDeclocked => Resource.Drawable.car_details_icon_declocked,
            VehicleDetailsElementIconViewModel.DualRearWheels => Resource.Drawable.car_details_icon_dual_wheels,
            VehicleDetailsElementIconViewModel.TrailerTow => Resource.Drawable.car_details_icon_trailer,
            VehicleDetailsElementIconViewModel.Hatchback => Resource.Drawable.car_details_icon_hatch,
            VehicleDetailsElementIconViewModel.Saloon => Resource.Drawable.car_details_icon_saloon,
            VehicleDetailsElementIconViewModel.TwoLockedKeys => Resource.Drawable.car_details_icon_keys,
            VehicleDetailsElementIconViewModel.Sunroof => Resource.Drawable.car_details_icon_sunroof,
            VehicleDetailsElementIconViewModel.Petrol => Resource.Drawable.car_details_icon_petrol,
            VehicleDetailsElementIconViewModel.AUTOMATIC => Resource.Drawable.car_details_icon_automatic,
            VehicleDetailsElementIconViewModel.Diesel => Resource.Drawable.car_details_icon_diesel,
            VehicleDetailsElementIconViewModel.MANUAL => Resource.Drawable.car_details_icon_manual,
            VehicleDetailsElementIconViewModel.Parking => Resource.Drawable.car_details_icon_parking,
            VehicleDetailsElementIconViewModel.ToplessTwo => Resource.Drawable.car_details_icon_topless_two_seater,
            VehicleDetailsElementIconViewModel.ToplessFour => Resource.Drawable.car_details_icon_topless_four_seater,
            VehicleDetailsElementIconViewModel.Camera => Resource.Drawable.specification_camera,
            VehicleDetailsElementIconViewModel.Cassette => Resource.Drawable.specification_cassette,
            VehicleDetailsElementIconViewModel.Electrics => Resource.Drawable.specification_electrics,
            VehicleDetailsElementIconViewModel.HeatedSeats => Resource.Drawable.specification_heatedseats,
            VehicleDetailsElementIconViewModel.MobilePhoneDevice => Resource.Drawable.specification_mobilephonedevice,
            VehicleDetailsElementIconViewModel.Radio => Resource.Drawable.specification_radio,
            VehicleDetailsElementIconViewModel.Tools => Resource.Drawable.specification_tools,
            VehicleDetailsElementIconViewModel.USB => Resource.Drawable.specification_usb,
            VehicleDetailsElementIconViewModel.ValetingKit => Resource.Drawable.specification_valetingkit,
            VehicleDetailsElementIconViewModel.CDPlayer => Resource.Drawable.specification_cd_player,
            VehicleDetailsElementIconViewModel.CupHolders => Resource.Drawable.specification_cup_holders,
            VehicleDetailsElementIconViewModel.DABRadio => Resource.Drawable.specification_dab_radio,
            VehicleDetailsElementIconViewModel.Electric4WheelDrive => Resource.Drawable.specification_electric_4_wheel_drive,
            VehicleDetailsElementIconViewModel.ElectricHandbrake => Resource.Drawable.specification_electric_handbrake,
            VehicleDetailsElementIconViewModel.HalogenHeadlights => Resource.Drawable.specification_halogen_headlights,
            VehicleDetailsElementIconViewModel.KeylessStart => Resource.Drawable.specification_keyless_start,
            VehicleDetailsElementIconViewModel.ParkingAssist => Resource.Drawable.specification_parking_assist,
            VehicleDetailsElementIconViewModel.RoofRails => Resource.Drawable.specification_roof_rails,
            VehicleDetailsElementIconViewModel.StartStopSystem => Resource.Drawable.specification_start_stop_system,
            VehicleDetailsElementIconViewModel.Transmission4Wheel => Resource.Drawable.specification_transmission_4_wheel,
            VehicleDetailsElementIconViewModel.DropHeadCoupe => Resource.Drawable.car_details_icon_drop_head_coupe,
            VehicleDetailsElementIconViewModel.Pickup => Resource.Drawable.car_details_icon_pickup,
            VehicleDetailsElementIconViewModel.ServiceHistory => Resource.Drawable.car_details_icon_service_history,
            VehicleDetailsElementIconViewModel.YorkshirePackReport => Resource.Drawable.car_details_icon_yorkshirepackreport,
            VehicleDetailsElementIconViewModel.Electrics2 => Resource.Drawable.specification_electrics_2,
            VehicleDetailsElementIconViewModel.Entertainment => Resource.Drawable.specifications_entertainment_3,
            VehicleDetailsElementIconViewModel.ExtraInterior => Resource.Drawable.specifications_extra_interior,
            VehicleDetailsElementIconViewModel.Seating2 => Resource.Drawable.specification_seating_2,
            VehicleDetailsElementIconViewModel.Security => Resource.Drawable.specifications_security,
            VehicleDetailsElementIconViewModel.FourWD => Resource.Drawable.specification_transmission_4_wheel_3,
            VehicleDetailsElementIconViewModel.RearWD => Resource.Drawable.specification_transmission_rear_wheel,
            _ => 0,
        };
    }
}
