using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrineNex.Tests.P005_Screens4
{
    /// <summary>
    /// Signed in with the account of the cloud stand-in's data file: the pressure drop that the cloud
    /// predicts for "Home" at a log in, and the virtual zones of "Town flat", hidden and shown again
    /// through the cloud.
    /// </summary>
    public class PressureVirtualZonesTests
    {
        [Fact]
        public void A_predicted_pressure_drop_shows_on_home_and_virtual_zones_are_hidden_and_shown_again()
        {
            var data = P005_App.DemoHost.NewDataFolder();
            // The first log in shows the guide; the prediction is read at a log in that leads to home.
            var output = P005_App.DemoHost.RunIn(data, "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!",
                "click btnLogin", "click button_skip", "click lyt_item_logout",
                "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!", "click btnLogin",
                "wait 4", "click BtnPressurePredictionSelfService", "back", "click textview_title:4", "click lyt_plant_settings",
                "click lytVirtualZonesManagement", "click btnDelete:3", "click dlg_button_done", "views",
                "click activity_btn_add_virtual_zone", "click dlg_button_done");

            var home = output.Substring(output.LastIndexOf("== LoginActivity"));
            Assert.Contains("LytPressurePredictionNotification ViewGroup\n", home.Replace("\r", ""));
            Assert.Contains("== PressurePredictionWizardActivity", home);
            Assert.Matches("lytVirtualZonesManagement ViewGroup\r?\n", P005_App.DemoHost.LastScreen(output, "PlantSettingsActivity"));
            // "Study" hidden: two zones left and the add button shown; added again, it is named next.
            var zones = P005_App.DemoHost.LastScreen(output, "ZoneListActivity");
            Assert.DoesNotContain("\"Study\"", zones);
            Assert.Matches("activity_btn_add_virtual_zone Button \"\"\r?\n", zones);
            Assert.Contains("== RadioButtonActivity", output);
            var flat = JObject.Parse(File.ReadAllText(Path.Combine(data, "android-standin", "files", "cloud-standin.json")))["plants"]
                .Single(p => (string)p["lite"]["plantName"] == "Town flat");
            Assert.All(flat["features"]["zones"], z => Assert.False((bool)z["isHidden"]));
        }
    }
}
