// Stand-in for the cloud API (not rebuilt here): geofencing (GeofenceProxy, ZoneProxy's geofenceDeroga).
// A zone's geofencing is its "geofenceDeroga" in the plant's features. The phones push their geofence
// events (GeofenceDTO_V2): each is kept in the plant's "geofenceEvents" and its phone among the plant's
// "trackedDevices" (MobileDeviceInfoDTO by device id), which are listed while a zone of the plant has
// geofencing on; the answer asks the phone to stop watching the gateways it may not (not the account's,
// or with no zone on geofencing).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Geofences : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/geofenceDeroga", call =>
            {
                var zone = call.Plant["features"]["zones"].FirstOrDefault(z => (string)z["num"] == call["zone"]);
                if (zone == null) return new Answer(404);
                zone["geofenceDeroga"] = call.Json;
                return Answer.Ok();
            });
            routes.Api("GET", "v2/geofencing/{gw}/trackedMobileDevices", call =>
                Answer.Json(_Watched(call.Plant) ? call.Plant["trackedDevices"] ?? new JObject() : new JObject()));
            routes.Api("POST", "v2/geofencing/push", call =>
            {
                var unsubscribe = new JArray();
                foreach (var geofence in call.Json ?? new JArray())
                {
                    var gatewayId = (string)geofence["GatewayId"];
                    var plant = call.State.Owns(call.Account, gatewayId) ? call.State.Plant(gatewayId) : null;
                    if (plant == null || !_Watched(plant))
                    {
                        if (!unsubscribe.Any(g => (string)g == gatewayId)) unsubscribe.Add(gatewayId);
                        continue;
                    }
                    var events = (JArray)(plant["geofenceEvents"] ?? (plant["geofenceEvents"] = new JArray()));
                    events.Add(geofence);
                    var tracked = (JObject)(plant["trackedDevices"] ?? (plant["trackedDevices"] = new JObject()));
                    tracked[(string)geofence["MobileDeviceId"]] = geofence["MobileDeviceInfo"];
                }
                return Answer.Json(new JObject { ["UnsubscribeList"] = unsubscribe });
            });
        }

        /// <summary>Whether a zone of the plant has geofencing on.</summary>
        private static bool _Watched(JObject plant) => plant["features"]["zones"].Any(z => (bool?)z["geofenceDeroga"] == true);
    }
}
