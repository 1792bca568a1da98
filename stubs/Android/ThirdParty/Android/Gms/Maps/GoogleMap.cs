// Stand-in for Play services Maps (SupportMapFragment, GoogleMap, CameraUpdateFactory): no tiles are drawn and nothing reads the map back; AddMarker hands back the marker it adds.
using Android.Gms.Maps.Model;
using Android.Runtime;

namespace Android.Gms.Maps
{
    public partial class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        private readonly GoogleMap _map = new GoogleMap();

        public static SupportMapFragment NewInstance() => new SupportMapFragment();

        public void GetMapAsync(IOnMapReadyCallback callback) => callback.OnMapReady(_map);
    }

    public partial interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed partial class GoogleMap : Java.Lang.Object
    {
        internal GoogleMap()
        {
        }

        public Marker AddMarker(MarkerOptions options) => new Marker();

        public void MoveCamera(CameraUpdate update)
        {
        }

        public bool SetMapStyle(MapStyleOptions style) => true;
    }

    public static partial class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate();
    }

    public sealed partial class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate()
        {
        }
    }
}
