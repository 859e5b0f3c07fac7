// Stand-in for the cloud API (not rebuilt here): the time programs of a BSB plant (BsbTimeProgProxy),
// kept as the other plants' are (PackedWeeklyPlanDTO in the plant's "timeProgs" under the program's
// number; asked for by the cloud's program ids, answered by number). A BSB zone has one program for
// heating and cooling, which the app mirrors itself. A save sends the new plan with the old
// (ChangeValueDTO): the new one is kept.
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class BsbTimeProgs : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/bsbTimeProgs/{gw}/{progIds}", TimeProgs.Plans);
            routes.Api("POST", "v2/remote/bsbTimeProgs/{gw}/{progId}", call =>
            {
                var timeProgs = (JObject)(call.Plant["timeProgs"] ?? (call.Plant["timeProgs"] = new JObject()));
                timeProgs[TimeProgs.Number(call["progId"])] = call.Json?["NewValue"];
                return Answer.Ok();
            });
        }
    }
}
