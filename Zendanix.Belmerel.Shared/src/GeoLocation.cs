namespace Zendanix.Belmerel.Shared
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents data of a geographic location including coordinates and address information.
    /// That data may contain more detailed data of the address of the location.
    /// </summary>
    [DataContract]
    public class GeoLocation
    {
        /// <summary>
        /// Initializes a new GeoLocation instance
        /// </summary>
        public GeoLocation()
        {
        }

        /// <summary>
        /// Gets or sets the GeoCoordinate for this GeoLocation
        /// </summary>
        [DataMember]
        public GeoCoordinate Coordinate { get; set; }

        /// <summary>
        /// Gets or sets the formatted address of this GeoLocation
        /// </summary>
        ///  <remarks>
        /// This data's content depends on the service providing the GeoLocation.
        /// May not be provided.
        /// </remarks>
        [DataMember]
        public string FormattedAddress { get; set; }

        /// <summary>
        /// Gets or sets the name of the country of this GeoLocation
        /// Gets the ISO 3166-1 Alpha-3 three-letter abbreviated country code of the country of this GeoLocation
        /// Gets the district of this GeoLocation
        /// Gets the name of the region of this GeoLocation
        /// Gets the name of the locality of this GeoLocation
        /// Gets the postal code string of this GeoLocation
        /// Gets the name of the city of this GeoLocation
        /// Gets the name of the street of this GeoLocation
        /// </summary>
        ///  <remarks>
        /// This data's content depends on the service providing the GeoLocation.
        /// May not be provided.
        /// </remarks>
        [DataMember]
        public string CountryName { get; set; }
        /// <summary>
        /// The address fields below are documented together above CountryName. Each can be null.
        /// </summary>
        [DataMember]
        public string CountryCode { get; set; }
        [DataMember]
        public string District { get; set; }
        [DataMember]
        public string Region { get; set; }
        [DataMember]
        public string Locality { get; set; }
        [DataMember]
        public string PostalCode { get; set; }
        [DataMember]
        public string City { get; set; }
        [DataMember]
        public string Street { get; set; }
    }
}
