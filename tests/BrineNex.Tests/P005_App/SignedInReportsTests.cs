using System;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// Signed in, the consumption reports of the metered plant of the cloud stand-in's data file (Home):
    /// the overview of last month's energy account, the trend and the details of a year from its
    /// sequences, and the consumption settings saved and read back after a restart.
    /// </summary>
    public class SignedInReportsTests
    {
        [Fact]
        public void Home_consumption_shows_the_cloud_reports_and_saves_its_settings()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click lyt_consumption", "click btnClose", "pick sp_periods 2", "views",
                "click lyt_trend", "click btnReadMore", "click mainView", "pick sp_period 3", "views", "click img_left", "views", "back", "back",
                "click ico_settings", "type TxtGasCost -1", "click BtnConfirm", "click dlg_button_done",
                "click LytGasUnit", "click TxtItemTitle:5", "click dlg_button_done", "type TxtGasCost 0.8", "type TxtEnergyCost 0.2",
                "click BtnConfirm", "click imgOval", "views");
            var restarted = RunIn(data, "click lyt_consumption", "click btnClose", "click ico_settings");

            // Last month: 1380 kWh of heating and 365 of hot water; at 0.8 a Smc (10.5 kWh) 133 €.
            Assert.Contains("TxtCenterVal TextView \"1745\"", output);
            Assert.Contains("dlg_message TextView \"ErrSettingsGasCostMustBeAPositiveNumber", output);
            Assert.Contains("TxtCenterVal TextView \"133\"", LastScreen(output, "ConsumptionActivity"));
            // The year and the one before it: heating and hot water of the 24 months up to this one.
            var plant = SignedIn.Plant(data, "F0AD4E0A1B2C");
            var details = output.Split("== ConsumptionDetailsActivity\n");
            Assert.Equal(_Year(plant, 0), _Columns(details[^2]));
            Assert.Equal(_Year(plant, 1), _Columns(details[^1]));
            Assert.Equal(_Year(plant, 0), _Columns(LastScreen(output, "ConsumptionTrendActivity")));
            Assert.Equal(new JObject { ["Currency"] = 2, ["GasType"] = 0, ["GasEnergyUnit"] = 4, ["GasCost"] = 0.8, ["ElectricityCost"] = 0.2 },
                plant["consumptionsSettings"]);
            var settings = LastScreen(restarted, "ConsumptionSettingsActivity");
            Assert.Contains("TxtGasCost EditText \"0.8\"", settings);
            Assert.Contains("TxtGasUnity TextView \"msg_gas_energy_smc\"", settings);
        }

        /// <summary>
        /// The months of this year (or of the years back) as the chart draws them, from the 24 monthly
        /// values that end the month before this one; this month and later ones have none.
        /// </summary>
        static string[] _Year(JToken plant, int yearsBack) =>
            Enumerable.Range(1, 12).Select(month => ((JObject)plant["reports"]["consSequences"]).Properties()
                .Select(usage => usage.Value.Single(s => (int)s["Period"] == 4)["Values"])
                .Sum(values => 24 - DateTime.Now.Month + month - 12 * yearsBack is var at && at < 24 ? (decimal)values[at] : 0).ToString()).ToArray();

        static string[] _Columns(string screen) =>
            Regex.Match(screen, "lineBarChart1 CombinedChart \"([0-9. ]+)\"").Groups[1].Value.Split(' ');
    }
}
