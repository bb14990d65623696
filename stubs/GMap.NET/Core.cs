// Stand-in for GMap.NET.Core: the map's geographic types, the map provider and the access mode
// setting. Only what RENDATOR calls; there is no tile server, cache or geocoder here.
namespace GMap.NET
{
    public struct PointLatLng
    {
        public PointLatLng(double lat, double lng) { Lat = lat; Lng = lng; }
        public double Lat { get; set; }
        public double Lng { get; set; }
    }

    public enum AccessMode { ServerAndCache }

    public enum MouseWheelZoomType { MousePositionAndCenter }

    /// <summary>Process-wide map settings.</summary>
    public class GMaps
    {
        public static readonly GMaps Instance = new GMaps();
        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    /// <summary>A map source; no tiles are fetched from it here.</summary>
    public class GMapProvider
    {
    }

    public static class GMapProviders
    {
        public static readonly GMapProvider GoogleMap = new GMapProvider();
    }
}

namespace GMap.NET.CacheProviders
{
    /// <summary>Tile caches: this stand-in loads no tiles, so it caches none.</summary>
    internal static class NoTileCache { }
}
