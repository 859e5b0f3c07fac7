// Stand-in for the cloud API (not rebuilt here): the place of a plant (PlantProxy.SetGmapsLocation): a
// place picked on the map (GoogleMapsDataDTO) becomes the plant's location (LocationDTO, "location" of
// its lite form, which the plant list reads back); a radius of 0 (sent when the place is not for
// geofencing) keeps the one the plant had.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Sites : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/sites/{gw}/gmaps", call =>
            {
                var place = call.Json;
                if ((string)place?["CountryCode"] == null || call.State.Root["countries"].Values<JObject>().All(c => (string)c["code"] != (string)place["CountryCode"]))
                    return new Answer(400);
                var lite = (JObject)call.Plant["lite"];
                lite["location"] = Location(place, (double?)lite["location"]?["radius"] ?? 100);
                return Answer.Ok();
            });
        }

        /// <summary>A place picked on the map as a plant's location; a radius of 0 takes the one given.</summary>
        internal static JObject Location(JToken place, double radius) => new JObject
        {
            ["country"] = place["CountryCode"],
            ["addr"] = place["Street"],
            ["cityName"] = place["City"],
            ["adm1Name"] = place["Adm1"],
            ["adm2Name"] = place["Adm2"],
            ["postalCode"] = place["PostalCode"],
            ["lat"] = place["Latitude"],
            ["lng"] = place["Longitude"],
            ["radius"] = (double?)place["Radius"] > 0 ? (double)place["Radius"] : radius,
        };
    }
}
