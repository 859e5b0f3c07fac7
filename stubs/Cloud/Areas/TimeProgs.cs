// Stand-in for the cloud API (not rebuilt here): a plant's time programs (TimeProgProxy), each a
// PackedWeeklyPlanDTO in the plant's "timeProgs" under its program's number. The app asks for them by
// the names of the cloud's program ids (a comma-separated list) and sets one by its number; the answer
// is keyed by number.
using System;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class TimeProgs : IArea
    {
        /// <summary>The cloud's program ids, by number (eProgIdDTO).</summary>
        private static readonly string[] ms_progIds =
        {
            "NONE", "SLP_DHW_POST_CIRC", "SLP_T2_SET_UNF_START", "SLP_T2_SET_UNF_STOP", "SLP_DHW_PRIORITY_EN", "SLP_DHW_ANTILEG_EN",
            "SLP_DHW_ANTILEG_CYC_ST", "SLP_HM_ST_HYS", "SLP_HM_ST_HYS_HC", "SLP_MODE", "SLP_ZONE_MODE", "SLP_DHW_MODE", "SLP_DHW_TEMP",
            "SLP_V_FAN_SPEED", "SLP_V_IN_T", "SLP_FROST_TEMP", "SLP_ECO_TEMP",
        };

        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/timeProgs/{gw}/{progIds}", Plans);
            routes.Api("POST", "v2/remote/timeProgs/{gw}/{progId}", call =>
            {
                var timeProgs = (JObject)(call.Plant["timeProgs"] ?? (call.Plant["timeProgs"] = new JObject()));
                timeProgs[Number(call["progId"])] = call.Json;
                return Answer.Ok();
            });
        }

        /// <summary>The plans of the programs asked for ({progIds}) that the plant has, by number.</summary>
        internal static Answer Plans(Call call)
        {
            var plans = new JObject();
            foreach (var progId in call["progIds"].Split(','))
            {
                var number = Number(progId);
                var plan = call.Plant["timeProgs"]?[number];
                if (plan != null) plans[number] = plan;
            }
            return Answer.Json(plans);
        }

        /// <summary>The number of a program id, named as the cloud names it or by its number.</summary>
        internal static string Number(string progId)
        {
            var index = Array.FindIndex(ms_progIds, name => string.Equals(name, progId.Trim(), StringComparison.OrdinalIgnoreCase));
            return index >= 0 ? index.ToString() : progId.Trim();
        }
    }
}
