// Stand-in for the cloud API (not rebuilt here): the counters a plant's gateway keeps and the app may
// reset: its statistics (ReportProxy.Reset: the plant's "statistics", counted since "since"; the answer
// says whether they were reset) and the hot-water heat pump's iMemory, the draw-offs it has learned
// (PlantProxy.Reset of type eRstIMemory, 7: the plant's "iMemory", only for a plant whose features
// have hasSlp; another type of reset is not one the app asks for: 400).
using System;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Statistics : IArea
    {
        private const int k_resetIMemory = 7;

        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/remote/reports/{gw}/reset", call =>
            {
                var statistics = (JObject)call.Plant["statistics"];
                if (statistics == null) return Answer.Json(false);
                _Zero(statistics);
                statistics["since"] = DateTime.UtcNow;
                return Answer.Json(true);
            });
            routes.Api("POST", "v2/remote/plants/{gw}/reset", call =>
            {
                var type = call.Json;
                var iMemory = (JObject)call.Plant["iMemory"];
                if (type?.Type != JTokenType.Integer || (int)type != k_resetIMemory || (bool?)call.Plant["features"]["hasSlp"] != true || iMemory == null)
                    return new Answer(400);
                _Zero(iMemory);
                return Answer.Ok();
            });
        }

        /// <summary>Sets each counter (each number) to 0.</summary>
        private static void _Zero(JObject counters)
        {
            foreach (var counter in counters.Properties())
                if (counter.Value.Type == JTokenType.Integer || counter.Value.Type == JTokenType.Float) counter.Value = 0;
        }
    }
}
