/*
 * Describes a plant's postal address, its coordinates and a radius, and exposes them through the
 * geofencing interface. Clone makes a field-by-field copy. CleanedLocation builds on Clone to
 * return a copy in which placeholder, blank or padded text fields are normalised. Numeric ids,
 * coordinates and the radius are carried over unchanged. The original instance is never modified
 * by the cleanup.
 */
namespace BrineNex.Mobile.Entities
{
    using UtilsLite;
    using UtilsLite.Extensions;

    public class Location : ICloneable, IGeofencingConfig
    {
        /// <summary>
        /// Placeholder text that cleanup treats the same as a missing value.
        /// </summary>
        private const string k_undefinedField = "__UNDEFINED__";

        public string CountryCode { get; set; }
        public string Address { get; set; }
        public string CityName { get; set; }
        public long CityId { get; set; }
        public string Admin1Name { get; set; }
        public long Admin1Id { get; set; }
        public string Admin2Name { get; set; }
        public long Admin2Id { get; set; }
        public string PostalCode { get; set; }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Radius { get; set; }

        /// <summary>
        /// Copies every stored property; all are strings or numbers, so the copy is independent of
        /// the original.
        /// </summary>
        public object Clone()
        {
            return new Location
            {
                Address = Address,
                Admin1Id = Admin1Id,
                Admin1Name = Admin1Name,
                Admin2Id = Admin2Id,
                Admin2Name = Admin2Name,
                CityId = CityId,
                CityName = CityName,
                CountryCode = CountryCode,
                PostalCode = PostalCode,
                Latitude = Latitude,
                Longitude = Longitude,
                Radius = Radius
            };
        }

        /// <summary>
        /// Normalises one text field: " __UNDEFINED__ " becomes null, null or whitespace becomes
        /// null, and " Rome " becomes "Rome".
        /// </summary>
        private static string _CleanupAddressComponent(string value)
        {
            // EmptyIfNull lets a null value pass this comparison without failing; null is then
            // handled by the blank check below.
            if(value.EmptyIfNull().Trim() == k_undefinedField)
            {
                return null;
            }
            if (value.IsNullOrBlank(true))
            {
                return null;
            }
            return value.Trim();
        }

        /// <summary>
        /// Cleans a copy instead of this instance, so callers that still hold the raw location see
        /// no change.
        /// </summary>
        public Location CleanedLocation()
        {
            var ret = this.CloneMe();

            ret.Address = _CleanupAddressComponent(ret.Address);
            ret.Admin1Name = _CleanupAddressComponent(ret.Admin1Name);
            ret.Admin2Name = _CleanupAddressComponent(ret.Admin2Name);
            ret.CityName = _CleanupAddressComponent(ret.CityName);
            ret.CountryCode = _CleanupAddressComponent(ret.CountryCode);
            ret.PostalCode = _CleanupAddressComponent(ret.PostalCode);

            return ret;
        }
    }
}
