namespace BrineNex.Mobile.Communications.Infrastructure
{
    /// <summary>
    /// Addresses of the Google Places web service, relative to the Google Maps API host, and the
    /// names of its query parameters.
    /// </summary>
    public static class GoogleMapsApiConstants
    {
        public const string PlaceAutocomplete_RelativeUrl = "maps/api/place/autocomplete/json";
        public const string PlaceDetails_RelativeUrl = "maps/api/place/details/json";

        public const string Input_Input = "input";
        public const string Input_ApiKey = "key";
        public const string Input_SessionToken = "sessiontoken";
        public const string Input_Language = "language";
        public const string Input_Types = "types";
        public const string Input_Components = "components";
        public const string Input_Place_Id = "place_id";
    }
}
