// Stand-in for the cloud API (not rebuilt here): the plant data calls (PlantDataProxy). A plant's data
// is its gateway's plant items (zone 0): a change (ChangeValueDTO) writes its new value into the item it
// names (Zones.Set: refused when the item has no such option or the value is outside its limits,
// temperatures in °C, the change recorded): the plant mode (PlantMode), which also ends a holiday; a
// holiday (HolidayStatus: 1 with its end in expiresOn while one is set, none while the plant is off);
// the hot water's temperature (DHWTemp), mode (DhwMode) and program temperatures (eDhwTempComfort,
// DhwTimeProgEconomyTemperature).
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class PlantData : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/remote/plantData/{gw}/mode", call =>
            {
                var answer = Zones.Set(call, "PlantMode", 0, call.Json?["NewValue"]);
                if (answer == null && (int?)DataItems.Item(call.Plant, "HolidayStatus", 0)?["value"] == 1) Zones.Set(call, "HolidayStatus", 0, 0, JValue.CreateNull());
                return answer ?? Answer.Ok();
            });
            routes.Api("POST", "v2/remote/plantData/{gw}/holiday", call =>
            {
                var until = call.Json?["NewValue"];
                if (until == null || until.Type == JTokenType.Null) return Zones.Set(call, "HolidayStatus", 0, 0, JValue.CreateNull()) ?? Answer.Ok();
                if ((int?)DataItems.Item(call.Plant, "PlantMode", 0)?["value"] == 5) return new Answer(400, "\"the plant is off\"");
                return Zones.Set(call, "HolidayStatus", 0, 1, until) ?? Answer.Ok();
            });
            routes.Api("POST", "v2/remote/plantData/{gw}/dhwTemp", call => Zones.Set(call, "DHWTemp", 0, Units.Celsius(call, call.Json?["NewValue"])) ?? Answer.Ok());
            routes.Api("POST", "v2/remote/plantData/{gw}/dhwMode", call => Zones.Set(call, "DhwMode", 0, call.Json?["NewValue"]) ?? Answer.Ok());
            routes.Api("POST", "v2/remote/plantData/{gw}/dhwTimeProgTemperatures", call =>
            {
                var temperatures = call.Json?["NewValue"];
                if (temperatures == null || temperatures.Type == JTokenType.Null) return new Answer(400);
                var comfort = Units.Celsius(call, temperatures["Comfort"]);
                var economy = Units.Celsius(call, temperatures["Economy"]);
                return Zones.Refusal(DataItems.Item(call.Plant, "eDhwTempComfort", 0), comfort)
                    ?? Zones.Refusal(DataItems.Item(call.Plant, "DhwTimeProgEconomyTemperature", 0), economy)
                    ?? Zones.Set(call, "eDhwTempComfort", 0, comfort) ?? Zones.Set(call, "DhwTimeProgEconomyTemperature", 0, economy) ?? Answer.Ok();
            });
        }
    }
}
