// Stand-in for the cloud API (not rebuilt here): the zone calls (ZoneProxy). A zone's temperatures and
// mode are the gateway's data items of that zone (ZoneComfortTemp, ZoneEconomyTemp, ZoneMode): the
// calls that change them write those items (and record the change, Actions); the names a zone may take are the plant's "zoneNameOptions".
// The temperature a zone aims at (ZoneDesiredTemp) is not kept: it is computed when read (DesiredTemp).
using System;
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
                return _Set(call, "ZoneComfortTemp", Units.Celsius(call, temperatures["Comfort"]))
                    ?? _Set(call, "ZoneEconomyTemp", Units.Celsius(call, temperatures["Economy"])) ?? Answer.Ok();
            });
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/mode", call => _Set(call, "ZoneMode", call.Json["NewValue"]) ?? Answer.Ok());
        }

        /// <summary>
        /// The temperature the zone aims at now (°C), as the gateway reports it: in manual (ManualNight 1,
        /// Manual 2) its comfort temperature; in program (3) a derogation's (ZoneDeroga: its value while not
        /// 0 and before its expiresOn, in the plant's time) or else the slice now of the program of the plant
        /// mode (cooling 3: CoolZn, program 8 + zone, else ChZn, the zone's number), economy for temperature
        /// 0 and comfort for another, or base + temperature × tick for a program of temperatures; in another
        /// mode as stored. Virtual zones the same by their knobs' items (VirtComfortTemp, VirtReducedTemp).
        /// </summary>
        public static JToken DesiredTemp(JObject plant, int zone)
        {
            var stored = DataItems.Item(plant, "ZoneDesiredTemp", zone)?["value"];
            var virtualZones = (bool?)plant["features"]["virtualZones"] == true;
            var comfort = DataItems.Item(plant, virtualZones ? "VirtComfortTemp" : "ZoneComfortTemp", zone)?["value"];
            var mode = (int?)DataItems.Item(plant, "ZoneMode", zone)?["value"];
            if (mode == 1 || mode == 2) return comfort;
            if (mode != 3) return stored;
            var now = BsbPlants.LocalTime(plant);
            var deroga = DataItems.Item(plant, "ZoneDeroga", zone);
            if (deroga != null && (decimal)deroga["value"] != 0 && now < (DateTime?)deroga["expiresOn"]) return deroga["value"];
            var cooling = (int?)DataItems.Item(plant, "PlantMode", 0)?["value"] == 3;
            var program = plant["timeProgs"]?[(zone + (cooling ? 8 : 0)).ToString()];
            var temperature = BsbPlants.Slice(program, now);
            if (temperature == null) return stored;
            var tick = (decimal?)program["tick"] ?? 0;
            if (tick != 0) return (decimal?)program["baseTemp"] + temperature * tick;
            return temperature == 0 ? DataItems.Item(plant, virtualZones ? "VirtReducedTemp" : "ZoneEconomyTemp", zone)?["value"] : comfort;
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
