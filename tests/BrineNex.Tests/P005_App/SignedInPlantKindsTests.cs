using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// Signed in with the account of the cloud stand-in's data file, the plants of the kinds no demo
    /// plant is (stubs/Cloud/cloud.json): a BSB plant (Chalet), a heat pump with ventilation (Loft) and
    /// a plant with SLP hot water (Villa), picked in the drawer; what is set is read back on screen and
    /// found in the cloud's state. Each test starts from a copy of one signed-in data folder, and has a
    /// class of its own, so that the host runs go side by side.
    /// </summary>
    internal static class SignedIn
    {
        static readonly Lazy<string> ms_folder = new Lazy<string>(() =>
        {
            var data = NewDataFolder();
            RunIn(data, "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!", "click btnLogin", "click button_skip");
            return data;
        });

        /// <summary>A copy of the signed-in data folder (the app's data and the cloud's state).</summary>
        public static string Copy()
        {
            var copy = NewDataFolder();
            foreach (var file in Directory.GetFiles(ms_folder.Value, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(copy, Path.GetRelativePath(ms_folder.Value, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            return copy;
        }

        /// <summary>The plant of that gateway in the cloud's state.</summary>
        public static JToken Plant(string data, string gatewayId) =>
            JObject.Parse(File.ReadAllText(Path.Combine(data, "android-standin", "files", "cloud-standin.json")))["plants"].Single(p => (string)p["lite"]["gwId"] == gatewayId);
    }

    public class SignedInBsbZoneTests
    {
        [Fact]
        public void A_BSB_zone_mode_and_temperature_are_set_and_a_holiday_added_listed_shown_and_deleted()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click choose-appliance-Chalet", "click imgReduced", "click btnOk", "knob knob_button 0.4", "wait 6", "views",
                "click lyt_bsb_holidays", "click lyi_item", "click textListDate", "click btnSave", "click buttonApply", "click dlg_button_done",
                "click lyt_item_home", "click btn_delete_holiday", "wait 4", "click lyt_bsb_holidays");

            // Reduced: the dial shows the reduced set point, then the one turned to, read back from the zone's data.
            Assert.Matches("knob_button HomeKnobButton \"17.0°\"[^=]*== HomeActivity[^=]*knob_button HomeKnobButton \"19.0°\"", output);
            // The holiday (to the picker's date) listed, on home, deleted.
            Assert.Contains("txt_item_subtitle TextView \"holiday_label_active\"", output);
            Assert.Matches("lyt_holiday_notifications ViewGroup\n", output);
            Assert.Contains("txt_item_subtitle TextView \"holiday_label_Disable\"", LastScreen(output, "BsbHolidayListActivity"));
            var zone = SignedIn.Plant(data, "F0AD4E0A5F60")["bsb"]["zones"]["1"];
            Assert.Equal(19m, (decimal)zone["ChReducedTemp"]["Value"]);
            Assert.True((bool)zone["Holidays"].Single()["IsOutOfService"]);
        }
    }

    public class SignedInBsbPlantTests
    {
        [Fact]
        public void A_BSB_plant_hot_water_a_setting_and_the_week_program_are_set_and_read_back()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click choose-appliance-Chalet", "click lyt_dhw_settings", "click lytAccordionModalityTitle", "click RdoButton:1",
                "click dlg_button_done", "click lytAccordionTempTitle", "slide sldSlider:1 12", "click ok", "wait 4", "click lytAccordionTempTitle", "back",
                "click lyt_plant_settings", "click LytPlantName", "type EdtInput Hut", "click btnOk",
                "click lyt_item_home", "click btn_edit_program", "click ctvClose", "click prog-red-temp-mon", "click mainView",
                "page {\"Success\":true,\"Data\":[{\"from\":\"00:00\",\"temp\":0},{\"from\":\"05:40\",\"temp\":1},{\"from\":\"21:10\",\"temp\":0}]}",
                "click BtnSave", "back", "wait 4", "click btn_edit_program");

            var dhw = LastScreen(output, "BsbDhwActivity");
            Assert.Contains("txtAccordionModality TextView \"BSB_DHW_mode_OFF\"", dhw);
            Assert.Contains("txtValue TextView \"42.0°\"", LastScreen(output, "BsbSliderActivity"));
            Assert.Contains("TxtPlantName TextView \"Hut\"", LastScreen(output, "BsbPlantSettingsActivity"));
            var week = LastScreen(output, "TimeProgActivity");
            Assert.Matches("\"Monday\"\\s+lytCopy LinearLayout\\s+lytTimeProgBar LinearLayout\\s+- TextView \"05:40\"", week);
            Assert.Contains("\"21:10\"", week);
            var plant = SignedIn.Plant(data, "F0AD4E0A5F60");
            Assert.Equal(new[] { 0m, 42m }, new[] { (decimal)plant["bsb"]["plant"]["DhwMode"]["Value"], (decimal)plant["bsb"]["plant"]["DhwComfortTemp"]["Value"] });
            Assert.Equal("Hut", (string)plant["lite"]["plantName"]);
            Assert.Contains(plant["timeProgs"]["1"]["plans"], p => p["days"].Values<int>().SequenceEqual(new[] { 1 }) && (int)p["slices"][1]["from"] == 340);
        }

        /// <summary>A half degree moved on the program's comfort or reduced slider brings up save and cancel.</summary>
        [Theory]
        [InlineData("seekbarSlider:1 23", "21.5°")]
        [InlineData("seekbarSlider:2 15", "17.5°")]
        public void A_BSB_program_temperature_moved_by_half_a_degree_can_be_saved(string slide, string shown)
        {
            var output = RunIn(SignedIn.Copy(), "click choose-appliance-Chalet", "click btn_edit_program", "click ctvClose", "click btnChangeTemp",
                "slide " + slide, "views");

            var screen = LastScreen(output, "BsbTimeProgChangeTempActivity");
            Assert.Contains("txtValue TextView \"" + shown + "\"", screen);
            Assert.Contains("lytButtons ViewGroup\n", screen);
        }
    }

    public class SignedInVentilationTests
    {
        [Fact]
        public void Ventilation_state_is_shown_and_its_boost_switched_and_read_back()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click choose-appliance-Loft", "click lyt_plant_settings", "click cardVmcState", "click dlg_button_done",
                "click lytVmcBoostMode", "check SwitchValue", "back", "wait 3", "views");

            Assert.Contains("dlg_message TextView \"CardStateVmcAuto\"", output);
            var settings = LastScreen(output, "PlantSettingsActivity");
            Assert.Matches("cardVmcState CardView\n", settings);
            Assert.Contains("txtVmcState TextView \"SpOn_Valuefalse\"", settings);
            Assert.Contains("txtVmcBoostMode TextView \"SpOn_Valuefalse\"", settings);
            Assert.Equal(1m, (decimal)SignedIn.Plant(data, "F0AD4E0A7182")["items"].Single(i => (string)i["id"] == "VmcBoostMode")["value"]);
        }
    }

    public class SignedInSlpHotWaterTests
    {
        [Fact]
        public void SLP_hot_water_temperatures_are_set_and_read_back()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click choose-appliance-Villa", "click lyt_dhw_settings", "click LytSlpDesiredTempTitle",
                "slide sliderValue_slider:1 20", "slide sliderValue_slider:2 10", "click slp_slider_save", "wait 5", "click LytSlpDesiredTempTitle");

            Assert.Contains("== SlpDhwActivity", output);
            Assert.Matches("sliderValue_text_value TextView \"55.0°\"[^=]*sliderValue_text_value TextView \"45.0°\"", LastScreen(output, "SlpSliderActivity"));
            var items = SignedIn.Plant(data, "F0AD4E0A93A4")["items"];
            Assert.Equal(new[] { 55m, 45m }, new[] { "SlpDhwComfortTemp", "SlpDhwEconomyTemp" }.Select(id => (decimal)items.Single(i => (string)i["id"] == id)["value"]));
        }

        [Fact]
        public void SLP_hot_water_maximum_and_minimum_are_set_and_read_back_without_an_error()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click choose-appliance-Villa", "click lyt_dhw_settings", "click LytAccordionMaxTempTitle", "slide sliderValue_slider:3 5",
                "click slp_slider_save", "wait 5", "click LytAccordionMinTempTitle", "slide sliderValue_slider:4 10", "click slp_slider_save", "wait 5", "views");

            Assert.DoesNotContain("== dialog", output);
            Assert.Matches("TxtAccordionMaxTemp TextView \"55.0°\"[^=]*TxtAccordionMinTemp TextView \"45.0°\"", LastScreen(output, "SlpDhwActivity"));
            var items = SignedIn.Plant(data, "F0AD4E0A93A4")["items"];
            Assert.Equal(new[] { 55m, 45m }, new[] { "SlpDhwTempMax", "SlpDhwTempMin" }.Select(id => (decimal)items.Single(i => (string)i["id"] == id)["value"]));
        }
    }
}
