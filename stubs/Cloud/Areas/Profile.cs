// Stand-in for the cloud API (not rebuilt here): the user's preference kept with a plant (PlantProxy):
// its measurement system (eMeasurementSystemDTO, the plant's "umSys" in its lite form, which the plant
// list reads back), recorded in the action history when it changes.
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Profile : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/remote/plants/{gw}/measurementSystem", call =>
            {
                var sent = call.Json;
                int system;
                if (sent?.Type == JTokenType.Integer) system = (int)sent;
                else if (string.Equals((string)sent, "METRIC", System.StringComparison.OrdinalIgnoreCase)) system = 0;
                else if (string.Equals((string)sent, "IMPERIAL", System.StringComparison.OrdinalIgnoreCase)) system = 1;
                else return new Answer(400);
                if (system != 0 && system != 1) return new Answer(400);
                if ((int)call.Plant["lite"]["umSys"] != system) call.State.Record(call.Plant, 6, 0); // MEASUREMENT_SYSTEM
                call.Plant["lite"]["umSys"] = system;
                return Answer.Ok();
            });
        }
    }
}
