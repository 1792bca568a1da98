// Stand-in for Play services Maps' model types (LatLng, MarkerOptions, Marker, CameraPosition, MapStyleOptions, BitmapDescriptor): plain values.
using Android.Content;
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
    public sealed partial class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => $"lat/lng: ({Latitude},{Longitude})";
    }

    public sealed partial class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public string Title { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor)
        {
            Icon = iconDescriptor;
            return this;
        }
    }

    public sealed partial class Marker : Java.Lang.Object
    {
        internal Marker(LatLng position, string title, BitmapDescriptor icon)
        {
            Position = position;
            Title = title;
            Icon = icon;
        }

        public LatLng Position { get; }

        public string Title { get; }

        internal BitmapDescriptor Icon { get; }
    }

    public sealed partial class CameraPosition : Java.Lang.Object
    {
        public CameraPosition(LatLng target, float zoom)
        {
            Target = target;
            Zoom = zoom;
        }

        public LatLng Target { get; }

        public float Zoom { get; }
    }

    public sealed partial class MapStyleOptions : Java.Lang.Object
    {
        private MapStyleOptions(int resourceId)
        {
            ResourceId = resourceId;
        }

        /// <summary>The raw resource the style was loaded from.</summary>
        public int ResourceId { get; }

        public static MapStyleOptions LoadRawResourceStyle(Context clientContext, int resourceId) => new MapStyleOptions(resourceId);
    }

    public sealed partial class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal Bitmap Bitmap { get; }
    }

    public sealed partial class BitmapDescriptorFactory : Java.Lang.Object
    {
        public static BitmapDescriptor FromBitmap(Bitmap image) => new BitmapDescriptor(image);
    }
}
