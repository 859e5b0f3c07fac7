// Stand-in for the cloud API (not rebuilt here): a plant's faults (BusErrorProxy, PredictiveMaintenance-
// Proxy): the errors its gateway reports (BusErrorDTO, the plant's "busErrors") and the maintenance it
// foresees (PredictiveMaintenanceDTO, "predictiveMaintenance").
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Errors : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/busErrors", call =>
            {
                var blockingOnly = string.Equals(call.Query("blockingOnly"), "true", System.StringComparison.OrdinalIgnoreCase);
                return Answer.Json(new JArray(_List(call.Plant, "busErrors").Where(e => !blockingOnly || (bool?)e["blk"] == true)));
            });
            routes.Api("GET", "v2/predictiveMaintenance", call => Answer.Json(_List(call.Plant, "predictiveMaintenance")));
        }

        private static JArray _List(JObject plant, string name) => (JArray)plant[name] ?? new JArray();
    }
}
