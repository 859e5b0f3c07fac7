using BrineNex.Tests.P005_App;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    /// <summary>
    /// The zones summary (the drawer's time programs item, the demo plant having three zones)
    /// reads each zone's mode and the hot water mode as the demo plant keeps them.
    /// </summary>
    public class ZonesSummaryTests
    {
        [Fact]
        public void The_program_chosen_on_home_for_the_first_zone_is_read_back_on_the_zones_summary()
        {
            var output = DemoHost.Run("click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done",
                "click BtnActivateProgram", "click btnOk", "click lyt_item_time_prog");

            // Zones 1-3 (program, manual, manual), then the hot water on its time program.
            Assert.Matches("(?s)zoneProgStateMessage TextView \"const_text_prog_status_on\".*(zoneProgStateMessage TextView \"const_text_prog_status_manual\".*){2}" +
                "zoneName TextView \"DhwName\"\\s+zoneProgStateMessage TextView \"const_text_prog_status_on\"", DemoHost.LastScreen(output, "ZonesSummaryActivity"));
        }
    }
}
