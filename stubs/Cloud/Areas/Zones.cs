// Stand-in for the cloud API (not rebuilt here): the zone calls (ZoneProxy). A zone's temperatures and
// mode are the gateway's data items of that zone (ZoneComfortTemp, ZoneEconomyTemp, ZoneMode): the
// calls that change them write those items (and record the change, Actions); the names a zone may take are the plant's "zoneNameOptions".
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Zones : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/zones/{gw}/nameOptions", call => Answer.Json(call.Plant["zoneNameOptions"]));
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/temperatures", call =>
            {
                var temperatures = call.Json["NewValue"];
                return _Set(call, "ZoneComfortTemp", temperatures["Comfort"]) ?? _Set(call, "ZoneEconomyTemp", temperatures["Economy"]) ?? Answer.Ok();
            });
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/mode", call => _Set(call, "ZoneMode", call.Json["NewValue"]) ?? Answer.Ok());
        }

        /// <summary>Writes the zone's item; an answer only when the zone has no such item.</summary>
        private static Answer _Set(Call call, string id, JToken value)
        {
            var item = DataItems.Item(call.Plant, id, int.Parse(call["zone"]));
            if (item == null) return new Answer(404);
            if (value == null || value.Type == JTokenType.Null || !Actions.Changes(item, value)) return null;
            item["value"] = value;
            call.State.Record(call.Plant, Actions.KindOf(id), int.Parse(call["zone"]));
            return null;
        }
    }
}
