// Stand-in for the cloud API (not rebuilt here): the places the app offers (GeonameProxy): the
// countries (CountryDTO, the state's "countries").
namespace Cloud.StandIn.Areas
{
    public sealed class Geonames : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "geoname/countries", call => Answer.Json(call.State.Root["countries"]));
        }
    }
}
