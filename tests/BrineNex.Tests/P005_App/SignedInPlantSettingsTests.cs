using System.Linq;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// Signed in with the data file's account, the plant settings of a boiler and of a heat pump: Home's
    /// pressure card, Lake house's heat-pump card and hot water disinfection rows set, read back after a
    /// restart with the same folder and found in the cloud's state.
    /// </summary>
    public class SignedInPlantSettingsTests
    {
        [Fact]
        public void The_pressure_card_shows_and_the_heat_pump_rows_are_set_and_read_back_after_a_restart()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click lyt_plant_settings", "wait 2", "views", "click textview_title:2", "click lyt_plant_settings",
                "click lytAntilegionella", "check SwitchValue", "back", "click lytTempAntilegionella", "slide Slider 3", "click BtnOk",
                "click lytFreqAntilegionella", "slide Slider 13", "click BtnOk", "wait 4");
            // Only Home has a pressure item.
            Assert.Matches("txtPressureState TextView \"1.4 bar\"\\s+imgPressureState ImageView\\s+cardPressureState CardView\n", output);

            var settings = LastScreen(RunIn(data, "click lyt_plant_settings", "wait 2", "views"), "PlantSettingsActivity");
            Assert.Matches("txtPlantName TextView \"Lake house\"", settings);
            Assert.Matches("cardHeatingPumpState CardView\n", settings);
            Assert.Matches("txtAntilegionella TextView \"SpOn_Valuefalse\"\\s+txtTempAntilegionella TextView \"63°\"\\s+txtFreqAntilegionella TextView \"14 [^\"]*=days\"", settings);
            var items = SignedIn.Plant(data, "F0AD4E0A3D4E")["items"];
            Assert.Equal(new[] { 1m, 63m, 14m }, new[] { "AntilegionellaOnOff", "AntilegionellaTemp", "AntilegionellaFreq" }.Select(id => (decimal)items.Single(i => (string)i["id"] == id)["value"]));
        }
    }
}
