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

        /// <summary>
        /// In program (home shows it at once) the dial proposes a derogation until a time, chosen on
        /// the dialog's spinners; saved, home shows it for the zone and its text opens the time it
        /// ends; deleted, home no longer shows it, and home is left and reached again after the
        /// follow-up sync.
        /// </summary>
        [Fact]
        public void The_program_button_confirmed_puts_the_zone_in_program_where_the_dial_saves_a_derogation()
        {
            var output = DemoHost.Run("click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done",
                "click BtnActivateProgram", "click btnOk", "knob HomeKnobButton:1 0.9", "wait 2", "time timePicker 23:45", "click btnSave", "wait 7", "views",
                "click LytDerogaTexts", "click btnCancel", "click BtnDeleteDeroga", "wait 7", "click lyt_dhw_settings", "back");

            // The first zone shows its program (the second still offers it), then its derogation.
            var proposed = output.IndexOf("home_deroga_proposed_title");
            Assert.Matches("LytProgramNotifications ViewGroup\n[^=]*LytTurnOnProgramNotifications ViewGroup \\(Gone\\)[^=]*LytProgramNotifications ViewGroup \\(Gone\\)",
                DemoHost.LastScreen(output.Substring(0, proposed), "HomeActivity"));
            Assert.Matches("LytDerogaNotifications ViewGroup\n[^=]*TxtDerogaUntil TextView \"27.0°C[^=]*LytDerogaNotifications ViewGroup \\(Gone\\)",
                DemoHost.LastScreen(output.Substring(0, output.IndexOf("deroga_dialog_title")), "HomeActivity"));
            Assert.Contains("timePicker TimePicker \"23:45\"", DemoHost.LastScreen(output, "dialog over HomeActivity"));
            Assert.DoesNotContain("LytDerogaNotifications ViewGroup\n", DemoHost.LastScreen(output, "HomeActivity"));
        }

        /// <summary>
        /// The manual button of a zone in program asks first (its own message, no subtitle);
        /// confirmed, the zone is back in manual, as the zones summary reads it.
        /// </summary>
        [Fact]
        public void The_manual_button_confirmed_puts_a_zone_in_program_back_in_manual()
        {
            var output = DemoHost.Run("click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done",
                "click BtnActivateProgram", "click btnOk", "click ImgManual", "click btnOk", "wait 5", "click lyt_item_time_prog");

            Assert.Contains("txtTitle TextView \"dialogManuallyModeConfirm\"\n    txtSubTitle TextView \"\" (Gone)", DemoHost.LastScreen(output, "dialog over HomeActivity"));
            var summary = DemoHost.LastScreen(output, "ZonesSummaryActivity");
            Assert.StartsWith("zoneProgStateMessage TextView \"const_text_prog_status_manual\"", summary.Substring(summary.IndexOf("zoneProgStateMessage")));
        }

        /// <summary>The demo plant starts in summer: the dial is locked and a turn sets nothing.</summary>
        [Fact]
        public void The_dial_turned_in_summer_leaves_the_zone_temperature_as_it_was()
        {
            var data = DemoHost.NewDataFolder();
            DemoHost.RunIn(data, "click btnDemo", "knob HomeKnobButton:1 0.9", "wait 7");

            var home = DemoHost.LastScreen(DemoHost.RunIn(data, "views"), "HomeActivity");
            Assert.Contains("HomeKnobButton \"20.5°\"", home);
            Assert.DoesNotContain("HomeKnobButton \"27.0°\"", home);
        }
    }
}
