// Stand-in for the cloud API (not rebuilt here): remote control of a plant by its assistance centre
// (RemoteControlProxy). A request (the plant's "remoteControl": when it was asked for, and once allowed
// when the control it allows ends, "hours" after it was allowed) is what the cloud pushes to the app;
// the app allows or denies it by naming it (its time, in milliseconds since 1970). A call that names
// no request of the plant gets 404; a denial ends the request, and the control if it was allowed.
using System;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class RemoteControl : IArea
    {
        private const int k_defaultHours = 2;

        public void Register(Routes routes)
        {
            routes.Api("POST", "v2/remoteControl/{gw}/{requestedOn}/accept", call =>
            {
                var request = _Named(call);
                if (request == null) return new Answer(404);
                if (request["expiresOn"]?.Type != JTokenType.Date)
                    request["expiresOn"] = DateTime.UtcNow.AddHours((double?)request["hours"] ?? k_defaultHours);
                return Answer.Json(new JObject { ["ExpiresOn"] = request["expiresOn"] });
            });
            routes.Api("POST", "v2/remoteControl/{gw}/{requestedOn}/reject", call =>
            {
                if (_Named(call) == null) return new Answer(404);
                call.Plant["remoteControl"] = null;
                return Answer.Ok();
            });
        }

        /// <summary>The plant's request that the call names, or null.</summary>
        private static JObject _Named(Call call)
        {
            var request = call.Plant["remoteControl"] as JObject;
            if (request == null || !long.TryParse(call["requestedOn"], out var milliseconds)) return null;
            var requestedOn = ((DateTime)request["requestedOn"]).ToUniversalTime();
            return (long)(requestedOn - DateTime.UnixEpoch).TotalMilliseconds == milliseconds ? request : null;
        }
    }
}
