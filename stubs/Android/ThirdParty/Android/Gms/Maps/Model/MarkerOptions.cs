// Stand-in for Play services Maps' model types (LatLng, MarkerOptions, Marker, MapStyleOptions, BitmapDescriptor): plain values that nothing reads back.
using Android.Content;
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
    public sealed partial class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
        }
    }

    public sealed partial class MarkerOptions : Java.Lang.Object
    {
        public MarkerOptions SetPosition(LatLng latlng) => this;

        public MarkerOptions SetTitle(string title) => this;

        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor) => this;
    }

    public sealed partial class Marker : Java.Lang.Object
    {
        internal Marker()
        {
        }
    }

    public sealed partial class MapStyleOptions : Java.Lang.Object
    {
        private MapStyleOptions()
        {
        }

        /// <summary>
        /// The resource id is not read, so a missing one still gives options, where Play services
        /// throws Resources.NotFoundException.
        /// </summary>
        public static MapStyleOptions LoadRawResourceStyle(Context clientContext, int resourceId) => new MapStyleOptions();
    }

    public sealed partial class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor()
        {
        }
    }

    public static partial class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor();
    }
}
