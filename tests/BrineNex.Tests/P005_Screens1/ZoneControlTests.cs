using BrineNex.Tests.P005_App;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    /// <summary>
    /// The demo plant turned to winter leaves its first zone in manual: the home dial sets that
    /// zone's temperature, which the demo plant keeps (a later start reads it back on home).
    /// </summary>
    public class ZoneControlTests
    {
        [Fact]
        public void The_dial_turned_on_home_sets_the_zone_temperature_that_home_reads_back_at_the_next_start()
        {
            var data = DemoHost.NewDataFolder();
            var first = DemoHost.RunIn(data, "click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done",
                "knob HomeKnobButton:1 0.9", "wait 7");
            Assert.Contains("HomeKnobButton HomeKnobButton \"20.5°\"", DemoHost.LastScreen(first, "HomeActivity"));

            var home = DemoHost.LastScreen(DemoHost.RunIn(data, "views"), "HomeActivity");

            // The first zone at 27, the second untouched.
            Assert.Matches("HomeKnobButton \"27.0°\"[^=]*HomeKnobButton \"20.5°\"", home);
        }

        [Fact]
        public void The_program_button_confirmed_puts_the_zone_in_program_as_home_shows_when_it_comes_back()
        {
            var output = DemoHost.Run("click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done",
                "click BtnActivateProgram", "click btnOk", "click lyt_dhw_settings", "back");

            // The first zone offers its program no more and shows it; the second still offers it.
            var home = DemoHost.LastScreen(output, "HomeActivity");
            Assert.Matches("LytProgramNotifications ViewGroup\n[^=]*LytTurnOnProgramNotifications ViewGroup \\(Gone\\)[^=]*LytProgramNotifications ViewGroup \\(Gone\\)", home);
        }
    }
}
