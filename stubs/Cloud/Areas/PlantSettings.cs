// Stand-in for the cloud API (not rebuilt here): a plant's system state (PlantDataProxy), which the
// log in of a plant with smart scheduling asks for: the zones whose smart scheduling (pilot) is on
// (SystemStateDTO), from the zones' data items IsZonePilotOn. A plant's settings rows (heat pump, hot
// water disinfection, quiet mode, pressure…) are its data items (DataItems).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class PlantSettings : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/plantData/{gw}/systemState", call => Answer.Json(new JObject
            {
                ["pilotZones"] = new JArray(call.Plant["items"].Where(i => (string)i["id"] == "IsZonePilotOn" && (decimal)i["value"] != 0).Select(i => (int)i["zone"])),
            }));
        }
    }
}
