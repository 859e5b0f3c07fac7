/*
 * Drives the app with scripted touches through the first account of the cloud's data file, then
 * checks each change three ways: on the screens the host printed, in a second run on the same data
 * folder, and in the cloud's state file kept there. Helpers split the output into per-screen
 * blocks and pick state items by id and zone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// Changes of a signed-in account that the cloud stand-in takes into its state (stubs/Cloud/cloud.json):
    /// each shown, read back after a restart with the same data folder, and kept in cloud-standin.json.
    /// </summary>
    public class SignedInChangesTests
    {
        /// <summary>
        /// The touches that log in the first account and skip the guide shown after a first log in;
        /// each test starts with them.
        /// </summary>
        private static readonly string[] ms_anna = { "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!", "click btnLogin", "click button_skip" };

        [Fact]
        public void Plant_modes_and_a_holiday_are_set_read_back_after_a_restart_and_the_holiday_deleted()
        {
            var data = DemoHost.NewDataFolder();
            // Picks rows 2, 5 and 1 of the first plant's mode screen, then row 6 opens a holiday
            // date that is saved and applied; textview_title:2 switches to the second plant in the
            // drawer, where rows 4 and 3 are picked.
            var output = DemoHost.RunIn(data, ms_anna.Concat(_Modes(2, 5, 1)).Concat(new[] { "click lyt_item_mod_op", "click Operative_mode_item_container:6",
                "click txtDate", "date datePicker 2030-03-14", "click btnSave", "click btnApplyHoliday", "click textview_title:2" })
                .Concat(_Modes(4, 3)).ToArray());
            // The rows: winter, summer, cooling, heating only, off, holiday; each screen after a change reads it back.
            Assert.Equal(new[] { "Home 1", "Home 2", "Home 5", "Home 1", "Lake house 1", "Lake house 4" }, _ModeScreens(output));
            // The holiday's end date is kept as expiresOn of the first plant's HolidayStatus item.
            Assert.Equal(new DateTime(2030, 3, 14), (DateTime)_Item(_Cloud(data), 0, "HolidayStatus")["expiresOn"]);

            // After the restart the mode screen shows the second plant, the last one chosen, with
            // row 3; then the first plant is chosen, its holiday deleted, and its mode read back
            // as row 1.
            output = DemoHost.RunIn(data, "click lyt_item_mod_op", "click textview_title:1", "click BtnDeleteHoliday", "views", "click lyt_item_mod_op");
            Assert.Equal(new[] { "Lake house 3", "Home 1" }, _ModeScreens(output));
            // homes[1] is the first plant just after switching, still with its holiday notice;
            // homes[2] is printed after the deletion.
            var homes = _Screens(output, "HomeActivity");
            Assert.Contains("LytHolidayNotifications ViewGroup\n", homes[1]);
            Assert.DoesNotContain("LytHolidayNotifications ViewGroup\n", homes[2]);
            var cloud = _Cloud(data);
            Assert.Equal(1, (int)_Item(cloud, 0, "PlantMode")["value"]);
            Assert.Equal(3, (int)_Item(cloud, 1, "PlantMode")["value"]);
            // Deleting the holiday keeps the item and leaves its expiresOn null.
            Assert.Equal(JTokenType.Null, _Item(cloud, 0, "HolidayStatus")["expiresOn"].Type);
            // Three plant modes and the holiday set and deleted, after the data file's two actions.
            Assert.Equal(new[] { 2, 2, 2, 12, 12 }, cloud["plants"][0]["actions"].Skip(2).Select(a => (int)a["Kind"]));
        }

        [Fact]
        public void A_derogation_zone_names_and_hot_water_are_saved_and_read_back_after_a_restart_and_the_derogation_deleted()
        {
            // Sets a derogation on the second dial until a chosen time, renames both zones by
            // radio rows, sets the hot-water mode and temperature, and changes the hot-water
            // program's temperatures.
            var data = DemoHost.NewDataFolder();
            DemoHost.RunIn(data, ms_anna.Concat(new[] { "knob HomeKnobButton:2 0.6", "time timePicker 18:30", "click btnSave", "wait 3",
                "click lyt_plant_settings", "click lytZonesName", "click lyi_item:1", "click RdoButton:3", "click dlg_button_done",
                "click lyi_item:2", "click RdoButton:5", "click dlg_button_done", "back",
                "click lyt_dhw_settings", "click LytMode", "click RdoButton:2", "click dlg_button_done", "click LytTemp", "slide sldValue:1 20", "click btnOk",
                "click lyt_item_time_prog", "click zoneName:3", "click ctvClose", "click btnChangeTemp", "slide sldValue:3 20", "slide sldValue:2 8", "click btnOk", "wait 3" }).ToArray());
            // The zone argument 2 picks the second zone's item; its value is what the dial at 0.6
            // set.
            var deroga = _Item(_Cloud(data), 0, "ZoneDeroga", 2);
            Assert.Equal(21.0m, (decimal)deroga["value"]);
            Assert.Equal(new TimeSpan(18, 30, 0), ((DateTime)deroga["expiresOn"]).TimeOfDay);

            var output = DemoHost.RunIn(data, "click BtnDeleteDeroga:2", "wait 3", "views", "click lyt_plant_settings", "click lytZonesName", "back",
                "click lyt_dhw_settings", "click lyt_item_time_prog", "click zoneName:3", "click btnChangeTemp");
            // Zone 2 (the second dial) with its derogation after the restart; deleted, back to its program's slice now: comfort 19.5° or economy 16.0°.
            var homes = _Screens(output, "HomeActivity");
            // homes[0] is the first home after the restart, still with the derogation; homes[1]
            // follows its deletion.
            Assert.Matches("LytDerogaNotifications ViewGroup\n[^=]*TxtDerogaUntil TextView \"21.0°C", homes[0]);
            Assert.DoesNotContain("LytDerogaNotifications ViewGroup\n", homes[1]);
            Assert.Matches("HomeKnobButton \"21.0°\"[^=]*HomeKnobButton \"(19.5|16.0)°\"", homes[1]);
            Assert.Matches("txt_item_name TextView \"Kitchen\"[^=]*txt_item_name TextView \"Study\"", DemoHost.LastScreen(output, "ZoneListActivity"));
            Assert.Contains("TxtTempValue TextView \"45.0°\"", DemoHost.LastScreen(output, "DhwActivity"));
            Assert.Contains("TxtModeValue TextView \"Always on\"", DemoHost.LastScreen(output, "DhwActivity"));
            Assert.Matches("txtValue TextView \"43°\"[^=]*txtValue TextView \"55°\"", DemoHost.LastScreen(output, "SliderDialogActivity"));

            var cloud = _Cloud(data);
            // A deleted derogation keeps its item, with value 0.
            Assert.Equal(0, (int)_Item(cloud, 0, "ZoneDeroga", 2)["value"]);
            Assert.Equal(new[] { "Kitchen", "Study" }, cloud["plants"][0]["features"]["zones"].Select(z => (string)z["name"]));
            Assert.Equal(new[] { 2m, 45m, 55m, 43m }, new[] { "DhwMode", "DHWTemp", "eDhwTempComfort", "DhwTimeProgEconomyTemperature" }.Select(id => (decimal)_Item(cloud, 0, id)["value"]));
        }

        /// <summary>Picks each row of the operative-mode screen and confirms it.</summary>
        private static string[] _Modes(params int[] rows) =>
            rows.SelectMany(row => new[] { "click lyt_item_mod_op", "click Operative_mode_item_container:" + row, "click dlg_button_done" }).ToArray();

        /// <summary>Each operative-mode screen: its plant and the row checked (1-6).</summary>
        private static string[] _ModeScreens(string output) =>
            _Screens(output, "OperativeModeActivity").Select(s => Regex.Match(s, "txt_selected_plant TextView \"([^\"]*)\"").Groups[1].Value + " " +
                             (Regex.Matches(s, "RadioButton \"\" \\[(.)\\]").Select(m => m.Groups[1].Value).ToList().IndexOf("x") + 1)).ToArray();

        /// <summary>Each block the host printed for the screen, in order.</summary>
        private static string[] _Screens(string output, string screen) => output.Split("== ").Where(s => s.StartsWith(screen + "\n")).ToArray();

        /// <summary>
        /// Single throws on no match or several, so a missing or duplicated item fails the test.
        /// </summary>
        private static JObject _Item(JObject cloud, int plant, string id, int zone = 0) =>
            cloud["plants"][plant]["items"].OfType<JObject>().Single(i => (string)i["id"] == id && (int)i["zone"] == zone);

        /// <summary>
        /// Reads the cloud's state as the host left it in the data folder.
        /// </summary>
        private static JObject _Cloud(string data) =>
            JObject.Parse(File.ReadAllText(Path.Combine(data, "android-standin", "files", "cloud-standin.json")));
    }
}
