/*
 * Adds extension methods on Location for checking whether coordinates are set and for reading or
 * validating the geofence radius.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    public static class LocationHelper
    {
        public const int DefaultRadius = 100;

        /// <summary>
        /// Null, or either coordinate within 0.000001 of zero, counts as undefined; for example
        /// (45.0, 0.0) returns false.
        /// </summary>
        public static bool IsGpsCoordsDefined(this Location self)
        {
            if(self == null)
            {
                return false;
            }
            return Math.Abs(self.Latitude) > 0.000001 && Math.Abs(self.Longitude) > 0.000001;
        }

        /// <summary>
        /// A null location or a radius of about zero gives 100; any other value is truncated, so
        /// 250.7 gives 250.
        /// </summary>
        public static int GetRadiusOrDefault(this Location self)
        {
            if(self == null)
            {
                return DefaultRadius;
            }
            if(Math.Abs(self.Radius) < 0.0000000001)
            {
                return DefaultRadius;
            }
            return (int)self.Radius;
        }

        /// <summary>
        /// Inclusive range of 100 to 500; unlike the helpers above, it reads self directly, so self
        /// must not be null.
        /// </summary>
        public static bool IsRadiusValid(this Location self)
        {
            return self.Radius >= 100 && self.Radius <= 500;
        }
    }
}
