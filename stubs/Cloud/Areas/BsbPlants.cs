// Stand-in for the cloud API (not rebuilt here): the data of a BSB plant and of its zones
// (BsbPlantDataProxy, BsbZoneProxy), kept in the plant's "bsb": "plant" in the shape of BsbPlantDataDTO
// (hot water, outside temperature) and "zones", each zone's BsbZoneDataDTO under its number (mode,
// heating and cooling set points, room temperature, holidays). A read of the plant data carries the
// zone asked for (zoneNum), or all zones when none is asked for; a zone is reported with the set point it
// follows now (DesiredRoomTemp), from its mode, holidays and time program. A change (ChangeValueDTO) writes what
// its new value changes from its old one: a set point Comfort or Economy (heating or, with isCooling,
// cooling), a mode. A plant that is not a BSB plant has none of these (404).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class BsbPlants : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/bsbPlantData/{gw}", call =>
            {
                if (_Bsb(call) == null) return new Answer(404);
                var data = (JObject)_Bsb(call)["plant"].DeepClone();
                data["GatewayId"] = call.GatewayId;
                var asked = call.Query("zoneNum");
                data["ZoneData"] = new JObject(Zones(call).Properties().Where(z => asked == null || z.Name == asked)
                    .Select(z => new JProperty(z.Name, _Reported(call.Plant, z.Name, (JObject)z.Value))));
                return Answer.Json(data);
            });
            routes.Api("POST", "v2/remote/bsbPlantData/{gw}/dhwMode", call => _Bsb(call) == null ? new Answer(404) : _SetMode(_Bsb(call)["plant"]["DhwMode"], call.Json));
            routes.Api("POST", "v2/remote/bsbPlantData/{gw}/dhwTemp", call =>
            {
                var plant = _Bsb(call)?["plant"];
                if (plant == null) return new Answer(404);
                _SetTemperatures(call.Json, plant["DhwComfortTemp"], plant["DhwReducedTemp"]);
                return Answer.Ok();
            });

            routes.Api("GET", "v2/remote/bsbZones/{gw}/{zone}", call =>
                Zone(call) == null ? new Answer(404) : Answer.Json(_Reported(call.Plant, call["zone"], Zone(call))));
            routes.Api("POST", "v2/remote/bsbZones/{gw}/{zone}/mode", call => Zone(call) == null ? new Answer(404) : _SetMode(Zone(call)["Mode"], call.Json));
            routes.Api("POST", "v2/remote/bsbZones/{gw}/{zone}/temperatures", call =>
            {
                var zone = Zone(call);
                if (zone == null) return new Answer(404);
                var cooling = string.Equals(call.Query("isCooling"), "true", StringComparison.OrdinalIgnoreCase);
                _SetTemperatures(call.Json, zone[cooling ? "CoolComfortTemp" : "ChComfortTemp"], zone[cooling ? "CoolReducedTemp" : "ChReducedTemp"]);
                return Answer.Ok();
            });
        }

        /// <summary>The zones of the call's BSB plant, by number; null for another plant.</summary>
        public static JObject Zones(Call call) => (JObject)_Bsb(call)?["zones"];

        /// <summary>The BSB zone of the call's {zone}, or null.</summary>
        public static JObject Zone(Call call) => (JObject)Zones(call)?[call["zone"]];

        private static JObject _Bsb(Call call) => (JObject)call.Plant["bsb"];

        /// <summary>
        /// The zone as its gateway reports it: the set point it follows now in the plant's time, by its mode
        /// (0 off: protection, 1 program, 2 reduced, 3 comfort); in program, on an active holiday reduced or
        /// protection, else its time program's slice now (temperature 1 comfort, 0 reduced).
        /// </summary>
        private static JObject _Reported(JObject plant, string number, JObject zone)
        {
            var kind = (bool?)zone["IsCoolingActive"] == true ? "Cool" : "Ch";
            var now = LocalTime(plant);
            JToken desired;
            switch ((int)zone["Mode"]["Value"])
            {
                case 0: desired = zone[kind + "ProtectionTemp"]; break;
                case 2: desired = zone[kind + "ReducedTemp"]["Value"]; break;
                case 3: desired = zone[kind + "ComfortTemp"]["Value"]; break;
                default:
                    var onHoliday = zone["Holidays"].Any(h => (bool?)h["IsOutOfService"] != true
                        && (DateTime)h["From"] <= now && now.Date <= ((DateTime)h["To"]).Date);
                    var comfort = !onHoliday && Slice(plant["timeProgs"]?[number], now) == 1;
                    desired = comfort ? zone[kind + "ComfortTemp"]["Value"]
                        : !onHoliday || (bool?)zone["UseReducedOperationModeOnHoliday"] == true ? zone[kind + "ReducedTemp"]["Value"] : zone[kind + "ProtectionTemp"];
                    break;
            }
            var reported = (JObject)zone.DeepClone();
            reported["DesiredRoomTemp"] = desired;
            return reported;
        }

        /// <summary>The plant's time now (its lite form's utcOffset, in minutes).</summary>
        internal static DateTime LocalTime(JObject plant) => DateTime.UtcNow.AddMinutes((int?)plant["lite"]["utcOffset"] ?? 0);

        /// <summary>The temperature of the program's slice at that time (PackedWeeklyPlanDTO: days 0 Sunday, slices from minutes).</summary>
        internal static int? Slice(JToken program, DateTime time)
        {
            var plan = program?["plans"]?.FirstOrDefault(p => p["days"].Values<int>().Contains((int)time.DayOfWeek));
            return (int?)plan?["slices"].LastOrDefault(s => (int)s["from"] <= time.TimeOfDay.TotalMinutes)?["temp"];
        }

        private static Answer _SetMode(JToken mode, JToken change)
        {
            var value = (int?)change?["NewValue"];
            if (value == null || !mode["AllowedOptions"].Values<int>().Contains(value.Value)) return new Answer(400, "\"mode not allowed\"");
            mode["Value"] = value;
            return Answer.Ok();
        }

        /// <summary>Writes Comfort and Economy into the two set points where the new value differs from the old.</summary>
        private static void _SetTemperatures(JToken change, JToken comfort, JToken economy)
        {
            foreach (var (name, setPoint) in new[] { ("Comfort", comfort), ("Economy", economy) })
            {
                var value = (decimal?)change["NewValue"]?[name];
                if (setPoint != null && value != null && value != (decimal?)change["OldValue"]?[name]) setPoint["Value"] = value;
            }
        }
    }
}
