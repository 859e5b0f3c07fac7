// Stand-in for the cloud API (not rebuilt here): how the cloud tells a plant's owner of its errors
// (ErrorNotificationSettingsProxy: ErrorNotificationSettingsDTO, the plant's "errorNotificationSettings",
// by push and by e-mail; a plant with none set gets push only) and of energy tips
// (NotificationSettingsProxy: the plant's "engagementNotificationSettings"; none set, the flag is
// missing). A save answers the settings as kept.
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn.Areas
{
    public sealed class Notifications : IArea
    {
        public void Register(Routes routes)
        {
            routes.Api("GET", "v2/remote/plants/{gw}/errorNotificationSettings", call => Answer.Json(_ErrorSettings(call.Plant)));
            routes.Api("POST", "v2/remote/plants/{gw}/errorNotificationSettings", call =>
            {
                var sent = call.Json;
                var settings = _ErrorSettings(call.Plant);
                foreach (var flag in new[] { "NotifyErrorsByEmail", "NotifyErrorsByPush" })
                    if (sent?[flag]?.Type == JTokenType.Boolean) settings[flag] = sent[flag];
                return Answer.Json(settings);
            });
            routes.Api("GET", "v2/remote/plants/{gw}/engagementNotificationSettings", call =>
                Answer.Json(call.Plant["engagementNotificationSettings"] ?? new JObject()));
            routes.Api("POST", "v2/remote/plants/{gw}/engagementNotificationSettings", call =>
            {
                var flag = call.Json?["notifyEngagementByPush"];
                if (flag?.Type != JTokenType.Boolean) return new Answer(400);
                call.Plant["engagementNotificationSettings"] = new JObject { ["notifyEngagementByPush"] = flag };
                return Answer.Ok();
            });
        }

        private static JObject _ErrorSettings(JObject plant) => (JObject)(plant["errorNotificationSettings"] ??
            (plant["errorNotificationSettings"] = new JObject { ["NotifyErrorsByEmail"] = false, ["NotifyErrorsByPush"] = true }));
    }
}
