// Stand-in for the cloud API (not rebuilt here): a metered plant's energy reports (ReportProxy), its
// "reports": the consumption sequences of each usage (SequenceDTO under the usage's name, as the app
// names the usages it asks for: CH, DHW, CR), the produced-energy sequences, and the energy account
// (EnergiesByUsageDTO lists keyed by their period). Kinds, periods and usages are the numbers the app
// reads them by. A plant with no reports answers none.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Reports : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/reports/{gw}/consSequencesApi8", call =>
            {
                var byUsage = _Reports(call)["consSequences"] as JObject;
                var usages = (call.Query("usages") ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries);
                return Answer.Json(new JArray(usages.SelectMany(usage => byUsage?[usage] ?? new JArray())));
            });
            routes.Api("GET", "v2/remote/reports/{gw}/prodSequencesApi8", call => Answer.Json(_Reports(call)["prodSequences"] ?? new JArray()));
            routes.Api("GET", "v2/remote/reports/{gw}/energyAccount", call => Answer.Json(_Reports(call)["energyAccount"] ?? new JObject()));
        }

        private static JObject _Reports(Call call) => call.Plant["reports"] as JObject ?? new JObject();
    }
}
