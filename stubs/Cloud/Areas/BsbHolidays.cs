// Stand-in for the cloud API (not rebuilt here): the holidays of a BSB zone (BsbHolidayProxy), the
// zone's numbered holiday slots (BsbHolidayDTO: Index, From, To, IsOutOfService) in its "Holidays". A
// change (BsbSetHolidayRequestDTO) writes its new value into the slot of its Index: a period set in
// service, or the slot taken out of service when the holiday is deleted. A zone given a holiday in
// service goes to its time program mode (1), in which the holiday is kept.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class BsbHolidays : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/bsbHolidays/{gw}/{zone}", call =>
                BsbPlants.Zone(call) == null ? new Answer(404) : Answer.Json(BsbPlants.Zone(call)["Holidays"]));
            routes.Api("POST", "v2/remote/bsbHolidays/{gw}/{zone}", call =>
            {
                var zone = BsbPlants.Zone(call);
                var holiday = call.Json?["NewValue"] as JObject;
                if (zone == null || holiday == null) return new Answer(404);
                var holidays = (JArray)zone["Holidays"];
                holidays.Where(h => (int)h["Index"] == (int)holiday["Index"]).ToList().ForEach(h => h.Remove());
                holidays.Add(holiday);
                if ((bool?)holiday["IsOutOfService"] != true) zone["Mode"]["Value"] = 1;
                return Answer.Ok();
            });
        }
    }
}
