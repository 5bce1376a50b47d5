// Stand-in for XLabs.Platform.Services.Geolocation: the GPS, a device. It reports the position of
// DeviceSettings (Latitude, Longitude), or fails with PositionUnavailable when there is none.
using System;
using System.Threading;
using System.Threading.Tasks;
using Stubs;
using Xamarin.Forms;

[assembly: Dependency(typeof(XLabs.Platform.Services.Geolocation.Geolocator))]

namespace XLabs.Platform.Services.Geolocation
{
    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }

    public class Position
    {
        public DateTimeOffset Timestamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; private set; }
    }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error)
        {
            Error = error;
        }

        public GeolocationError Error { get; private set; }
    }

    public class GeolocationException : Exception
    {
        public GeolocationException(GeolocationError error)
            : base("A geolocation error occurred: " + error)
        {
            Error = error;
        }

        public GeolocationError Error { get; private set; }
    }

    public interface IGeolocator
    {
        event EventHandler<PositionErrorEventArgs> PositionError;

        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetPositionAsync(int timeout, CancellationToken cancelToken, bool includeHeading);
    }

    /// <summary>
    /// Registered in DependencyService, as the app looks it up there.
    /// </summary>
    public class Geolocator : IGeolocator
    {
        public event EventHandler<PositionErrorEventArgs> PositionError;

        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// The timeout and includeHeading arguments are ignored in this stub, which answers at once
        /// from DeviceSettings. XLabs instead waits up to the timeout for a fix and cancels the
        /// task when it runs out.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeout, CancellationToken cancelToken, bool includeHeading)
        {
            if (cancelToken.IsCancellationRequested)
                return Task.FromCanceled<Position>(cancelToken);

            double? latitude = DeviceSettings.Latitude, longitude = DeviceSettings.Longitude;
            if (latitude == null || longitude == null)
            {
                PositionError?.Invoke(this, new PositionErrorEventArgs(GeolocationError.PositionUnavailable));
                return Task.FromException<Position>(new GeolocationException(GeolocationError.PositionUnavailable));
            }

            var position = new Position { Timestamp = DateTimeOffset.Now, Latitude = latitude.Value, Longitude = longitude.Value };
            PositionChanged?.Invoke(this, new PositionEventArgs(position));
            return Task.FromResult(position);
        }
    }
}
