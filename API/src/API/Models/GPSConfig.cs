/*
 * Mirrors a geocoding JSON response, in which AddressGPS holds a status and a list of Result
 * entries. Each Result has address components, a formatted address, a place ID and a Geometry made
 * of location, bounds and viewport. Property names are lower case with underscores so that they
 * line up with the JSON keys exactly. GPSModel and Address are separate application shapes: one
 * stores a mailer's coordinates, and the other holds an administrative address with its province,
 * district and ward lists.
 */
using System.Collections.Generic;  

namespace API.Models
{ 
    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Northeast
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Bounds
    {
        public Northeast northeast { get; set; }
        public Southwest southwest { get; set; }
    }

    public class Location
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    /// <summary>
    /// Northeast2 and Southwest2 have the same fields as Northeast and Southwest but are distinct
    /// types. A Viewport corner therefore cannot be assigned to a Bounds property without copying
    /// its values.
    /// </summary>
    public class Northeast2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Southwest2
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }

    public class Viewport
    {
        public Northeast2 northeast { get; set; }
        public Southwest2 southwest { get; set; }
    }

    public class Geometry
    {
        public Bounds bounds { get; set; }
        public Location location { get; set; }
        public string location_type { get; set; }
        public Viewport viewport { get; set; }
    }

    public class Result
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string place_id { get; set; }
        public List<string> types { get; set; }
    }

    public class AddressGPS
    {
        public List<Result> results { get; set; }
        public string status { get; set; }
    }
    public class GPSModel
    {
        public string MailerID { get; set; }
        public string JsonAddress { get; set; }
        /// <summary>
        /// Lat and Lng are strings here while Location uses double, so moving a geocoded point into
        /// this model needs a conversion.
        /// </summary>
        public string Lat { get; set; }
        public string Lng { get; set; }
    }
    public class Address
    {
        public string CountryID { get; set; }
        public string ProvinceID { get; set; }
        public string DistrictID { get; set; }
        public string WardID { get; set; }
        public string DetailAddress { get; set; }

        /// <summary>
        /// The three lists are not initialized, so each is null until it is assigned.
        /// </summary>
        public List<ProvinceCBX> ProvinceList { get; set; }
        public List<DistrictCBX> DistrictList { get; set; }
        public List<WardCBX> WardList { get; set; }
    }
}
