// Stand-in for the cloud API (not rebuilt here): the zone calls (ZoneProxy). A zone's temperatures,
// mode and derogation are the gateway's data items of that zone (ZoneComfortTemp, ZoneEconomyTemp,
// ZoneMode; ZoneDeroga: its temperature while one is on, else 0, and its end in expiresOn): the calls
// that change them write those items (Set: temperatures in °C, Units, and record the change, Actions). A
// derogation is taken only on a zone in its time program (mode 3) within its set points' limits. A
// zone's name is its "name" in the plant's features; the names a zone may take are the plant's
// "zoneNameOptions" (any name but a blank one when it has none).
// The temperature a zone aims at (ZoneDesiredTemp) is not kept: it is computed when read (DesiredTemp).
using System;
using System.Linq;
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
                return Set(call, "ZoneComfortTemp", _Zone(call), Units.Celsius(call, temperatures["Comfort"]))
                    ?? Set(call, "ZoneEconomyTemp", _Zone(call), Units.Celsius(call, temperatures["Economy"])) ?? Answer.Ok();
            });
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/mode", call => Set(call, "ZoneMode", _Zone(call), call.Json["NewValue"]) ?? Answer.Ok());
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/deroga", call =>
            {
                var deroga = call.Json?["NewValue"];
                if (deroga == null || deroga.Type == JTokenType.Null) return new Answer(400);
                if ((bool?)deroga["Enabled"] != true) return Set(call, "ZoneDeroga", _Zone(call), 0, JValue.CreateNull()) ?? Answer.Ok();
                if ((int?)DataItems.Item(call.Plant, "ZoneMode", _Zone(call))?["value"] != 3) return new Answer(400, "\"the zone is not in its time program\"");
                var temperature = Units.Celsius(call, deroga["Temperature"]);
                return Refusal(DataItems.Item(call.Plant, "ZoneComfortTemp", _Zone(call)), temperature)
                    ?? Set(call, "ZoneDeroga", _Zone(call), temperature, deroga["ExpiresOn"]) ?? Answer.Ok();
            });
            routes.Api("POST", "v2/remote/zones/{gw}/{zone}/name", call =>
            {
                var zone = call.Plant["features"]["zones"].FirstOrDefault(z => (int)z["num"] == _Zone(call));
                var name = call.Json?.Type == JTokenType.String ? (string)call.Json : null;
                var options = call.Plant["zoneNameOptions"]?.Values<string>().ToList();
                if (zone == null) return new Answer(404);
                if (string.IsNullOrWhiteSpace(name) || options?.Count > 0 && !options.Contains(name)) return new Answer(400, "\"not a name the zone may take\"");
                zone["name"] = name;
                return Answer.Ok();
            });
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

        private static int _Zone(Call call) => int.Parse(call["zone"]);

        /// <summary>
        /// Writes the value into the plant's item of that zone (0 for the plant's own), a temperature in °C
        /// as kept (Units.Celsius of what the call sent), and its
        /// end (expiresOn) where one is given; a change of either is recorded. An answer only when the
        /// plant has no such item (404) or the item refuses the value (Refusal).
        /// </summary>
        internal static Answer Set(Call call, string id, int zone, JToken value, JToken expiresOn = null)
        {
            var item = DataItems.Item(call.Plant, id, zone);
            if (item == null) return new Answer(404);
            if (value == null || value.Type == JTokenType.Null) return null;
            var refusal = Refusal(item, value);
            if (refusal != null) return refusal;
            var changes = Actions.Changes(item, value) || expiresOn != null && !JToken.DeepEquals(item["expiresOn"], expiresOn);
            item["value"] = value;
            if (expiresOn != null) item["expiresOn"] = expiresOn;
            if (changes) call.State.Record(call.Plant, Actions.KindOf(id), zone);
            return null;
        }

        /// <summary>A 400 when the value is not one of the item's options or is outside its limits, else null.</summary>
        internal static Answer Refusal(JObject item, JToken value)
        {
            if (item?["options"] is JArray options && !options.Any(o => (decimal)o == (decimal)value)) return new Answer(400, "\"not an option of " + item["id"] + "\"");
            if (item?["min"] != null && ((decimal)value < (decimal)item["min"] || (decimal)value > (decimal)item["max"])) return new Answer(400, "\"outside the limits of " + item["id"] + "\"");
            return null;
        }
    }
}
