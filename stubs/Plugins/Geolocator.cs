// Stand-in for Xam.Plugin.Geolocator (not served here): the phone's GPS.
// It answers with the position the host was given, or none.
using System;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation
    {
        public double DesiredAccuracy { get; set; }

        /// <summary>The fix the GPS has; null when it has none.</summary>
        public Position Fix { get; set; }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            Position fix = Fix;
            return Task.FromResult(fix == null ? null : new Position { Latitude = fix.Latitude, Longitude = fix.Longitude });
        }
    }
}
