/*
 * Holds a country's map bounding box as north-east and south-west corners plus a marker point, and
 * can be copied through Clone.
 */
namespace BrineNex.Mobile.Entities
{
    using UtilsLite;

    public class GmapsCountryBounds : ICloneable
    {
        #region Properties

        public string CountryCode { get; set; }
        public double NeLatitude { get; set; }
        public double NeLongitude { get; set; }
        public double SwLatitude { get; set; }
        public double SwLongitude { get; set; }
        public double MarkerLatitude { get; set; }
        public double MarkerLongitude { get; set; }

        #endregion Properties

        /// <summary>
        /// Every property is a number or a string, so the copy shares no mutable state with the
        /// original.
        /// </summary>
        public object Clone()
        {
            return new GmapsCountryBounds
            {
                CountryCode = CountryCode,
                MarkerLatitude = MarkerLatitude,
                MarkerLongitude = MarkerLongitude,
                NeLatitude = NeLatitude,
                NeLongitude = NeLongitude,
                SwLatitude = SwLatitude,
                SwLongitude = SwLongitude
            };
        }
    }
}
