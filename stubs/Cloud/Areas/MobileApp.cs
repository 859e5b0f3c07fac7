// Stand-in for the cloud API (not rebuilt here): the mobile app's calls (MobileAppProxy): whether the
// app should ask for a rating (the account's "appRatingType", 0 none; a new correlation id each time).
using System;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class MobileApp : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "mobileApp/appRatingState", call => Answer.Json(new JObject
            {
                ["AppRatingType"] = call.Account["appRatingType"] ?? 0,
                ["CorrelationId"] = Guid.NewGuid().ToString("N"),
            }));
        }
    }
}
