using System;
using System.Linq;
using BrineNex.Tests.P005_App;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    /// <summary>
    /// The plant's own settings as a person sets them from the menu in demo mode; each change goes
    /// to the demo plant and is read back on a screen that comes up after it.
    /// </summary>
    public class PlantControlTests
    {
        private static readonly string[] ms_winter = { "click btnDemo", "click BtnTurnOnPlant", "click Operative_mode_item_container", "click dlg_button_done" };

        /// <summary>
        /// The holiday's end is picked (a day before today stops at today, the picker's least);
        /// saved, home shows the holiday; deleted on home, home no longer shows it, and home is
        /// left and reached again after the follow-up sync.
        /// </summary>
        [Fact]
        public void A_holiday_saved_from_the_operative_modes_brings_up_the_holiday_notice_on_home_and_its_deletion_takes_it_away()
        {
            var before = DemoHost.LastScreen(DemoHost.Run(ms_winter), "HomeActivity");
            Assert.Contains("LytHolidayNotifications ViewGroup (Gone)", before);

            var output = DemoHost.Run(ms_winter.Concat(new[] { "click lyt_item_mod_op", "click Operative_mode_item_container:6",
                "click txtDate", "date datePicker 2001-01-01", "click btnSave", "click txtDate", "date datePicker 2030-03-14", "click btnSave",
                "click btnApplyHoliday", "wait 3", "views", "click BtnDeleteHoliday", "wait 7", "click lyt_dhw_settings", "back" }).ToArray());

            var dates = System.Text.RegularExpressions.Regex.Matches(output, "txtDate TextView \"([^\"]*)\"");
            Assert.Equal(dates[0].Groups[1].Value, dates[1].Groups[1].Value);
            Assert.Contains("2030", dates[2].Groups[1].Value);
            Assert.Contains("LytHolidayNotifications ViewGroup\n", DemoHost.LastScreen(output.Substring(0, output.LastIndexOf("== DhwActivity")), "HomeActivity"));
            Assert.DoesNotContain("LytHolidayNotifications ViewGroup\n", DemoHost.LastScreen(output, "HomeActivity"));
        }

        /// <summary>A slide past the end of the bar stops at the top of the plant's hot water range.</summary>
        [Theory]
        [InlineData("20", "40.0°")]
        [InlineData("9999", "60.0°")]
        public void A_hot_water_comfort_temperature_saved_is_read_back_when_the_slider_opens_again(string progress, string readBack)
        {
            var output = DemoHost.Run("click btnDemo", "click lyt_dhw_settings", "click LytTemp", "slide sldValue:3 " + progress, "click btnOk", "click LytTemp");

            // The demo plant's reduced or comfort temperature, as its hot water program has it now.
            Assert.Matches("TxtTempValue TextView \"5[57].0°\"", DemoHost.LastScreen(output, "DhwActivity"));
            var slider = DemoHost.LastScreen(output, "SliderDialogActivity");
            Assert.Contains("txtValue TextView \"" + readBack + "\"", slider);
            Assert.DoesNotContain("\"57.0°\"", slider);
        }

        /// <summary>
        /// The zones item of the plant settings lists the zones; the demo plant offers a fixed
        /// list of names, one picked and confirmed renames the zone, as the list shows it at once
        /// and reads it when it opens again.
        /// </summary>
        [Fact]
        public void A_zone_renamed_from_the_plant_settings_is_shown_by_the_list_and_read_back_when_it_opens_again()
        {
            var output = DemoHost.Run("click btnDemo", "click lyt_plant_settings", "click lytZonesName", "click lyi_item", "click RdoButton:2", "click dlg_button_done",
                "wait 3", "back", "click lytZonesName");

            var beforeBack = output.Substring(0, output.LastIndexOf("== PlantSettingsActivity", StringComparison.Ordinal));
            foreach (var list in new[] { DemoHost.LastScreen(beforeBack, "ZoneListActivity"), DemoHost.LastScreen(output, "ZoneListActivity") })
                Assert.Matches("txt_item_name TextView \"common_Holidays\"[^=]*txt_item_name TextView \"HeatSettingRoomLabel\"", list);
        }
    }
}
