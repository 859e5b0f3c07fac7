/*
 * Supplies the on, off and eco mode labels and two temperature messages through
 * IBsbDhwTextProvider by reading Android string resources from the application context. Nothing is
 * cached, so every property access performs a fresh resource lookup.
 */
using Android.App;
using BrineNex.Mobile.Presentation.Heating;

namespace BrineNex.Mobile.Infrastructure
{
    public class BsbDhwTextProvider : IBsbDhwTextProvider
    {
        public string OnMode => Application.Context.Resources.GetString(Resource.String.BSB_DHW_mode_ON);
        public string OffMode => Application.Context.Resources.GetString(Resource.String.BSB_DHW_mode_OFF);
        public string EcoMode => Application.Context.Resources.GetString(Resource.String.BSB_DHW_mode_ECO);

        public string MsgReducedTempMustBeLowerThanComfortTemp =>
            Application.Context.Resources.GetString(Resource.String.msg_reduced_temp_lower_than_comfort_temp);

        public string MsgTempWillBeShownOutsideGreenMode =>
            Application.Context.Resources.GetString(Resource.String.msg_temp_will_be_shown_outside_green_mode);
    }
}
