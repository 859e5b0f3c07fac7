using BrineNex.Tests.P005_App;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    /// <summary>
    /// The demo plant starts in summer: home offers to turn heating on, which opens the operative
    /// mode screen; the first mode listed is winter.
    /// </summary>
    public class OperativeModeTests
    {
        [Fact]
        public void Winter_chosen_and_confirmed_reaches_the_demo_plant_and_home_reads_it_back()
        {
            var output = DemoHost.Run("click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done", "views");

            var modes = DemoHost.LastScreen(output, "OperativeModeActivity");
            // Summer, the second mode listed, is the one checked when the screen comes up.
            Assert.True(modes.IndexOf("RadioButton \"\" [ ]") < modes.IndexOf("RadioButton \"\" [x]"));
            var home = DemoHost.LastScreen(output, "HomeActivity");
            Assert.Contains("LytTurnOnNotifications ViewGroup (Gone)", home);
            Assert.DoesNotContain("LytModeButtons ViewGroup (Invisible)", home);
        }

        [Fact]
        public void A_choice_not_confirmed_leaves_the_demo_plant_in_summer()
        {
            var output = DemoHost.Run("click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_cancel", "back", "views");

            var home = DemoHost.LastScreen(output, "HomeActivity");
            Assert.Contains("TxtTurnOnPlantTitle TextView \"zone_plant_turn_off_description_manual\"", home);
            Assert.Contains("LytModeButtons ViewGroup (Invisible)", home);
        }
    }
}
