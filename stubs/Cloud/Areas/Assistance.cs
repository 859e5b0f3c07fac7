// Stand-in for the cloud API (not rebuilt here): the technical assistance of a plant (CatProxy): the
// assistance centre's profile (CatProfileDTO, the plant's "cat"), null when it has none.
namespace Cloud.StandIn.Areas
{
    public sealed class Assistance : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/cats/{gw}/getOrNull", call => Answer.Json(call.Plant["cat"]));
        }
    }
}
