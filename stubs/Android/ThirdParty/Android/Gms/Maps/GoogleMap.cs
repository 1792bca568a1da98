// Stand-in for Play services Maps (SupportMapFragment, GoogleMap, CameraUpdateFactory): no tiles are drawn; the map keeps its markers, camera and style.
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
        private readonly List<Marker> _markers = new List<Marker>();

        internal GoogleMap()
        {
        }

        /// <summary>The host's view of the map: the markers added, in order.</summary>
        public IReadOnlyList<Marker> Markers => _markers;

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2);

        /// <summary>The host's view of the map: the style last set, or null for the default.</summary>
        public MapStyleOptions MapStyle { get; private set; }

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(options.Position, options.Title, options.Icon);
            _markers.Add(marker);
            return marker;
        }

        public void MoveCamera(CameraUpdate update) => CameraPosition = update.Position;

        public bool SetMapStyle(MapStyleOptions style)
        {
            MapStyle = style;
            return true;
        }
    }

    public sealed partial class CameraUpdateFactory : Java.Lang.Object
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(new CameraPosition(latLng, zoom));
    }

    public sealed partial class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(CameraPosition position)
        {
            Position = position;
        }

        internal CameraPosition Position { get; }
    }
}
