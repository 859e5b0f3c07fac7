// Stand-in for the cloud API (not rebuilt here): the registration of a new gateway to the signed-in
// account (GwRegistrationProxy, GwRegistrationRequestDTO). A gateway that has made itself known (the
// state's "firstActivations", Gateway) becomes a plant of the account: the data file's "newPlant" (a
// boiler with one zone and hot water) under its serial, with the name and the place the wizard sent.
// One never set up gets 602 (FirstActivationNotificationNotFound), one registered already 605
// (GatewayAlreadyRegistered), which the app's registration takes for failures.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class GwRegistration : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/gwRegistrations", call =>
            {
                var request = call.Json;
                var serial = (string)request["Serial"];
                if (call.State.Plant(serial) != null) return new Answer(605);
                if (call.State.Root["firstActivations"]?.Any(a => (string)a["Serial"] == serial) != true) return new Answer(602);

                var plant = (JObject)call.State.Root["newPlant"].DeepClone();
                plant["lite"]["gwId"] = serial;
                plant["lite"]["gwSerial"] = serial;
                plant["lite"]["plantName"] = request["Nickname"];
                plant["lite"]["location"] = Sites.Location(request["GmapsData"], 100);
                call.State.Plants.Add(plant);
                ((JArray)call.Account["plants"]).Add(serial);
                return Answer.Ok();
            });
        }
    }
}
