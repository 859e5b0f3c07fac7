// Stand-in for the cloud API (not rebuilt here): the data items of a plant's gateway (DataItemProxy),
// each kept as DataItemDTO in the plant's "items", plant items under zone 0. A get answers the items
// asked for that the gateway has (GetDataItemsReply; those it has not are left out, as the app
// expects), a zone's desired temperature as computed now (Zones.DesiredTemp); a set writes the values
// sent (a change is recorded, Actions). Temperatures go in the call's measurement system (Units).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class DataItems : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/remote/dataItems/{gw}/get", call =>
            {
                var items = new JArray();
                foreach (var asked in call.Json["items"] ?? new JArray())
                {
                    string id = (string)asked["id"];
                    int zone = (int?)asked["zn"] ?? 0;
                    var item = Item(call.Plant, id, zone);
                    // Once, under the name asked for: the app knows some items by more than one.
                    if (item == null || items.Any(i => _Is(i, id, zone))) continue;
                    var answer = new JObject(item) { ["id"] = id };
                    if (_Is(item, "ZoneDesiredTemp", zone)) answer["value"] = Zones.DesiredTemp(call.Plant, zone);
                    items.Add(Units.Item(call, answer));
                }
                return Answer.Json(new JObject { ["features"] = call.Plant["features"], ["items"] = items });
            });
            routes.Api("POST", "v2/remote/dataItems/{gw}/set", call =>
            {
                foreach (var sent in call.Json["Items"] ?? new JArray())
                {
                    var item = Item(call.Plant, (string)sent["id"], (int?)sent["zone"] ?? 0);
                    if (item == null) return new Answer(400, "\"no item " + sent["id"] + "\"");
                    var value = Units.IsTemperature(item) ? Units.Celsius(call, sent["value"]) : sent["value"];
                    if (Actions.Changes(item, value)) call.State.Record(call.Plant, Actions.KindOf((string)sent["id"]), (int?)sent["zone"] ?? 0);
                    item["value"] = value;
                }
                return Answer.Ok();
            });
        }

        /// <summary>The plant's item of that id in that zone (0 for the plant's own), or null.</summary>
        public static JObject Item(JObject plant, string id, int zone) => plant["items"].OfType<JObject>().FirstOrDefault(i => _Is(i, id, zone));

        private static bool _Is(JToken item, string id, int zone) =>
            string.Equals((string)item["id"], id, System.StringComparison.OrdinalIgnoreCase) && ((int?)item["zone"] ?? 0) == zone;
    }
}
