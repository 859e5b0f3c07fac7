// Stand-in for the cloud API (not rebuilt here): a plant's action history (ActionProxy): the changes
// made to it, as the other areas record them (CloudState.Record, the plant's "actions"), the newest
// first, those of one zone when the query names it (zoneNum), at most "take". KindOf gives the kind
// (eActionKindDTO's numbers) under which a change of a data item is recorded.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Actions : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/actions/{gw}/mostRecent", call =>
            {
                var zone = call.Query("zoneNum");
                var actions = ((JArray)call.Plant["actions"] ?? new JArray()).OfType<JObject>()
                    .Where(a => zone == null || (string)a["Zone"] == zone)
                    .OrderByDescending(a => (DateTime)a["UtcTimestamp"])
                    .Take(int.TryParse(call.Query("take"), out var take) ? take : int.MaxValue);
                return Answer.Json(new JArray(actions));
            });
        }

        /// <summary>Whether the value sent changes the item's (numbers compared as numbers).</summary>
        public static bool Changes(JObject item, JToken value)
        {
            var now = item["value"];
            bool Number(JToken t) => t != null && (t.Type == JTokenType.Integer || t.Type == JTokenType.Float);
            return Number(now) && Number(value) ? (decimal)now != (decimal)value : !JToken.DeepEquals(now, value);
        }

        /// <summary>The kind of action that a change of the data item is, 0 (none) for an item no kind names.</summary>
        public static int KindOf(string itemId)
        {
            switch (itemId?.ToLowerInvariant())
            {
                case "plantmode": return 2;                 // WINTER_SUMMER
                case "dhwmode": return 4;                   // DHW_MODE
                case "dhwtemp":
                case "edhwtempcomfort":
                case "dhwtimeprogeconomytemperature": return 3; // DHW_SET_TEMP
                case "zonemode": return 5;                  // ZONE_ENABLE
                case "zonecomforttemp":
                case "zoneeconomytemp":
                case "zonederoga": return 8;                // USER_SET_TEMP_HEATING
                default: return itemId != null && itemId.StartsWith("holiday", StringComparison.OrdinalIgnoreCase) ? 12 : 0; // HOLIDAY_SPAN_ENABLE
            }
        }
    }
}
