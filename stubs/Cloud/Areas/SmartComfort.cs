// Stand-in for the cloud API (not rebuilt here): a plant's smart comfort (SmartComfortPreferencesProxy,
// ZoneProxy's pilot): whether the account is told of geofencing's temperature changes and of
// predictions (SmartComfortPreferencesDTO, the plant's "smartComfortPreferences", both off when it has
// none), and a zone's smart scheduling (pilot), kept as the zone's data item IsZonePilotOn.
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class SmartComfort : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/plants/{gw}/smartComfortPreferences", call =>
                Answer.Json(call.Plant["smartComfortPreferences"] ?? _Preferences(false, false)));
            routes.Api("POST", "v2/remote/plants/{gw}/smartComfortPreferences", call =>
            {
                var sent = call.Json;
                call.Plant["smartComfortPreferences"] = _Preferences((bool?)sent?["NotifyOnPrediction"] ?? false, (bool?)sent?["NotifyOnDerogaGeofencing"] ?? false);
                return Answer.Json(call.Plant["smartComfortPreferences"]);
            });
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/pilot", call =>
            {
                var item = DataItems.Item(call.Plant, "IsZonePilotOn", int.Parse(call["zone"]));
                if (item == null) return new Answer(404);
                item["value"] = (bool)call.Json ? 1 : 0;
                return Answer.Ok();
            });
        }

        private static JObject _Preferences(bool notifyOnPrediction, bool notifyOnDerogaGeofencing) =>
            new JObject { ["NotifyOnPrediction"] = notifyOnPrediction, ["NotifyOnDerogaGeofencing"] = notifyOnDerogaGeofencing };
    }
}
