namespace Zendanix.Belmerel.Shared
{
    using System;
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a geographic location specified by latitude and longitude.
    /// </summary>
    /// <remarks>
    /// The <see cref="Latitude"/> property must be a value between -90 and 90.
    ///
    /// The <see cref="Longitude"/> property must be a value between -180 and 180.
    ///
    /// The <see cref="Altitude"/> property is height above sea level in meters (m). 
    /// </remarks>
    [DataContract]
    public class GeoCoordinate : IEquatable<GeoCoordinate>
    {
        /// <summary>
        /// Constructs an invalid coordinate. Latitude and Longitude are not set.
        /// Property <see cref="IsValid2D"/> is false.
        /// </summary>
        public GeoCoordinate()
        {
            this.Latitude = null;
            this.Longitude = null;
            this.Altitude = null;
            this.HorizontalAccuracy = null;
            this.VerticalAccuracy = null;
        }

        /// <summary>
        /// Creates a new instance with the specified latitude and longitude.
        /// </summary>
        public GeoCoordinate(double? latitude, double? longitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Altitude = null;
            this.HorizontalAccuracy = null;
            this.VerticalAccuracy = null;
        }

        /// <summary>
        /// Creates a new instance with the specified latitude, longitude, and altitude.
        /// </summary>
        public GeoCoordinate(double? latitude, double? longitude, double? altitude)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Altitude = altitude;
            this.HorizontalAccuracy = null;
            this.VerticalAccuracy = null;
        }

        /// <summary>
        /// Creates a new instance with the specified latitude, longitude, altitude,
        /// horizontal accuracy and vertical accuracy .
        /// </summary>
        public GeoCoordinate(double? latitude, double? longitude, double? altitude,
            double? horizontalAccuracy, double? verticalAccuracy)
        {
            this.Latitude = latitude;
            this.Longitude = longitude;
            this.Altitude = altitude;
            this.HorizontalAccuracy = horizontalAccuracy;
            this.VerticalAccuracy = verticalAccuracy;
        }

        /// <summary>
        /// Gets the distance (in meters) between points.
        /// </summary>
        /// <returns>
        /// The result of calculating the <paramref name="other"/> distance 
        /// using spherical law of cosines.
        /// The resultant value is a distance in meters between points.
        /// </returns>
        /// <param name="other"></param>
        public decimal? GetDistanceTo(GeoCoordinate other)

        {
            // Throws on a null argument, but returns null when either point lacks a latitude or
            // longitude.
            if (other == null)
                throw new ArgumentNullException("other");

            if (!this.IsValid2D || !other.IsValid2D)
            {
                return null;
            }

            // This is the cosine of the central angle. Rounding can push it just outside -1..1, so
            // it is clamped before Acos.
            var cosCentralAngle = Math.Sin(this.Latitude.Value * Math.PI / 180)
                * Math.Sin(other.Latitude.Value * Math.PI / 180)
                + Math.Cos(this.Latitude.Value * Math.PI / 180)
                * Math.Cos(other.Latitude.Value * Math.PI / 180)
                * Math.Cos(this.Longitude.Value * Math.PI / 180 -
                other.Longitude.Value * Math.PI / 180);

            // The result is in the units of EarthRadius. Casting to decimal throws if the double
            // is NaN.
            return (decimal)(Zendanix.Shared.Constants.EarthRadius * Math.Acos(Math.Max(-1.0, Math.Min(cosCentralAngle, 1.0))));
        }

        /// <summary>
        /// Move altitude, latitude and longitude.
        /// </summary>
        /// <param name="westeast">move towards east in meters (m)</param>
        /// <param name="northsouth">move towards north in meters (m)</param>
        /// <param name="altitude">move altitude in meters (m)</param>
        public void Move(double westeast, double northsouth, double altitude)
        {
            double latitude = 0;
            double longitude = 0;

            // Turns the offsets in metres into degrees. The longitude step is scaled for the
            // point's current latitude.
            latitude = Math.Asin(northsouth / Zendanix.Shared.Constants.EarthRadius) * (180.0 / Math.PI);
            longitude = Math.Asin(
                westeast / 
                (Math.Cos(this.Latitude.GetValueOrDefault() * (Math.PI / 180.0)) * Zendanix.Shared.Constants.EarthRadius)) * (180.0 / Math.PI);

            // Lifted operators keep a null field null, so an invalid coordinate stays invalid.
            this.Latitude += latitude;
            this.Longitude += longitude;
            this.Altitude += altitude;
        }

        /// <summary>
        /// Gets a Boolean value that indicates whether this geocoordinate's latitude and longitude are valid.
        /// </summary>
        public bool IsValid2D
        {
            get
            {
                return this.Longitude != null && this.Latitude != null;
            }
        }

        /// <summary>
        /// Gets a Boolean value that indicates whether this geocoordinate's latitude, longitude, and altitude are valid.
        /// </summary>
        public bool IsValid3D
        {
            get
            {
                return this.Longitude != null && this.Latitude != null && this.Altitude != null;
            }
        }

        /// <summary>
        /// Measures of the N-S position, which is perpendicular to a horizontal plane.
        /// </summary>
        [DataMember]
        public double? Latitude { get; set; }

        /// <summary>
        /// Measures of the E-W position, which lies in a horizontal plane.
        /// </summary>
        [DataMember]
        public double? Longitude { get; set; }

        /// <summary>
        /// Height above sea level in meters (m).
        /// </summary>
        [DataMember]
        public double? Altitude { get; set; }

        /// <summary>
        /// Indicates the accuracy of the latitude and longitude coordinates in meters (m).
        /// </summary>
        [DataMember]
        public double? HorizontalAccuracy { get; set; }

        /// <summary>
        /// Indicates the accuracy of the <see cref="Altitude"/> coordinate in meters (m).
        /// </summary>
        [DataMember]
        public double? VerticalAccuracy { get; set; }

        /// <summary>
        /// Compare two geocoordinates.
        /// </summary>
        /// <param name="other">A reference object to compare with.</param>
        /// <returns>The result of comparing latitude and longitude.</returns>
        public bool Equals(GeoCoordinate other)
        {
            // When both points have an altitude, it must match too. A 3D point compared with a 2D
            // point is compared on latitude and longitude only. A null argument is never equal.
            if (other == null)
            {
                return false;
            }

            if (this.IsValid3D && other.IsValid3D)
            {
                return this.Latitude.Value == other.Latitude.Value &&
                    this.Longitude.Value == other.Longitude.Value &&
                    this.Altitude.Value == other.Altitude.Value;
            }
            else if (this.IsValid2D && other.IsValid2D)
            {
                return this.Latitude.Value == other.Latitude.Value &&
                    this.Longitude.Value == other.Longitude.Value;
            }

            // Two invalid coordinates are never equal.
            return false;
        }
    }
}
