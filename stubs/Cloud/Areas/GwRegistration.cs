// Stand-in for the cloud API (not rebuilt here): the calls of the Wi-Fi set-up of a new gateway. The
// debug properties (MobileAppProxy, MobileDebugPropertiesDTO, the state's "debugProps") say how the
// app's fake Wi-Fi services and mock registration behave on a phone without Wi-Fi.
namespace Cloud.StandIn.Areas
{
    public sealed class GwRegistration : IArea
    {
        public void Register(Routes routes)
        {
            routes.Open("GET", "mobileApp/debugProps", call => Answer.Json(call.State.Root["debugProps"]));
        }
    }
}
