// Stand-in for the cloud API (not rebuilt here): which virtual zones of a plant are shown
// (VirtualZonesVisibilityProxy): the zone's number to whether it is shown, the opposite of its
// "isHidden" in the plant's features. A write changes the zones sent and answers them all.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class VirtualZones : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/zones/{gw}/virtualZonesVisibility", call => Answer.Json(_Visibility(call.Plant)));
            routes.Api("POST", "v2/remote/zones/{gw}/virtualZonesVisibility", call =>
            {
                var zones = call.Plant["features"]["zones"];
                var sent = ((JObject)call.Json ?? new JObject()).Properties().ToList();
                if (sent.Any(shown => !zones.Any(z => (string)z["num"] == shown.Name))) return new Answer(404);
                foreach (var shown in sent)
                    zones.First(z => (string)z["num"] == shown.Name)["isHidden"] = !(bool)shown.Value;
                return Answer.Json(_Visibility(call.Plant));
            });
        }

        private static JObject _Visibility(JObject plant) =>
            new JObject(plant["features"]["zones"].Select(z => new JProperty((string)z["num"], !(bool)z["isHidden"])));
    }
}
