// Stand-in for the cloud API (not rebuilt here): the plant calls (PlantProxy): the account's plants in
// their lite form (RemoteLitePlantDTO), a plant's features (RemotePlantFeaturesDTO), whether its
// gateway is online (GatewayInfoDTO), its name, its consumption settings (ConsumptionsSettingsDTO,
// "consumptionsSettings": a save keeps what was sent, a read answers it).
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Plants : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/plants/lite", call =>
                Answer.Json(new JArray(call.State.Plants.OfType<JObject>().Where(p => call.State.Owns(call.Account, (string)p["lite"]["gwId"])).Select(p => p["lite"]))));
            routes.Api("GET", "v2/remote/plants/{gw}/features", call => Answer.Json(call.Plant["features"]));
            routes.Api("GET", "v2/remote/plants/{gw}/gatewayInfo", call => Answer.Json(call.Plant["gatewayInfo"]));
            routes.Api("POST", "v2/remote/plants/{gw}/name", call =>
            {
                call.Plant["lite"]["plantName"] = call.Json;
                return Answer.Ok();
            });
            routes.Api("POST", "v2/remote/plants/{gw}/consumptionsSettings", call =>
            {
                call.Plant["consumptionsSettings"] = call.Json;
                return Answer.Ok();
            });
            // A read by POST: the app sends the plant's features with it.
            routes.Api("POST", "v2/remote/plants/{gw}/getConsumptionsSettings", call => Answer.Json(call.Plant["consumptionsSettings"]));
        }
    }
}
