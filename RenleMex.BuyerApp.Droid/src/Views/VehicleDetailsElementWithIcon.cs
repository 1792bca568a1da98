/*
 * Displays one vehicle-detail row. It inflates a layout with a label, an icon and a value into
 * itself, and Bind copies a VehicleDetailsElementViewModel's title, icon and value into those
 * three views.
 */
namespace RenleMex.BuyerApp.Droid.Views
{
    using Android.Content;
    using Android.Widget;
    using RenleMex.BuyerApp.Core.ViewModels.VehicleDetails;
    using RenleMex.BuyerApp.Droid.Extensions;

    public class VehicleDetailsElementWithIcon : RelativeLayout
    {
        private readonly TextView _entryLabel;
        private readonly ImageView _entryImage;
        private readonly TextView _entryValue;

        public VehicleDetailsElementWithIcon(Context context)
            : base(context)
        {
            // The context must be an Activity; for any other context the as-cast yields null and
            // this line throws.
            var inflater = (context as global::Android.App.Activity).LayoutInflater;
            // attachToRoot is true, so the inflated children become children of this layout and
            // the FindViewById calls below can search this view.
            inflater.Inflate(Resource.Layout.UserControl_VehicleDetails_Element_WithIcon, this, true);

            _entryLabel = FindViewById<TextView>(Resource.Id.view_vehicle_details_element_with_icon_label);
            _entryImage = FindViewById<ImageView>(Resource.Id.view_vehicle_details_element_with_icon_image);
            _entryValue = FindViewById<TextView>(Resource.Id.view_vehicle_details_element_with_icon_value);
        }

        public void Bind(VehicleDetailsElementViewModel viewModel)
        {
            _entryLabel.Text = viewModel.EntryTitle;
            _entryImage.SetImageResource(viewModel.Icon.GetIconId());
            _entryValue.Text = viewModel.EntryValue;
        }
    }
}
