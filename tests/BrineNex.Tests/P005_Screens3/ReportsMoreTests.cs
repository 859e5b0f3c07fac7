using System;
using System.Text.RegularExpressions;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_Screens3
{
    /// <summary>
    /// Consumption settings and the consumption details of a chosen period, run from the start in
    /// demo mode as the host example runs them.
    /// </summary>
    public class ReportsMoreTests
    {
        const string Consumptions = "click btnDemo\nclick lyt_consumption\nclick btnClose\n";

        [Fact]
        public void A_gas_unit_and_tariff_set_in_the_consumption_settings_are_used_by_the_overview()
        {
            // Left once with back; then a negative cost is refused with a message.
            var output = Run(Consumptions + "click ico_settings\nback\nclick ico_settings\ntype TxtGasCost -1\nclick BtnConfirm\nclick dlg_button_done\n" +
                             "click LytGasUnit\nclick TxtItemTitle:5\nclick dlg_button_done\n" +
                             "type TxtGasCost 0.8\ntype TxtEnergyCost 0.2\nclick BtnConfirm\nviews\nclick imgOval\nviews");

            Assert.Contains("dlg_message TextView \"ErrSettingsGasCostMustBeAPositiveNumber", output);
            // The month's 1000 kWh of natural gas are 95 Smc (10.5 kWh each), at 0.8 a Smc 76 €.
            var energy = LastScreen(output.Substring(0, output.LastIndexOf("== ", StringComparison.Ordinal)), "ConsumptionActivity");
            Assert.Contains("TxtCenterVal TextView \"95\"", energy);
            Assert.Contains("txtCenterUnit TextView \"msg_gas_energy_smc\"", energy);
            var cost = LastScreen(output, "ConsumptionActivity");
            Assert.Contains("TxtCenterVal TextView \"76\"", cost);
            Assert.Contains("txtCenterUnit TextView \"€\"", cost);
        }

        [Fact]
        public void The_consumption_details_show_the_columns_of_the_chosen_period()
        {
            // The first visit shows the screen's tutorial over it: a tap closes it.
            var output = Run(Consumptions + "click lyt_trend\nclick btnReadMore\nclick mainView\npick sp_period 3\nviews\nclick img_left\nviews");

            var blocks = output.Split("== ConsumptionDetailsActivity\n");
            string day = blocks[^3], year = blocks[^2], previousYear = blocks[^1];
            Assert.Contains("txtPeriod TextView \"" + DateTime.Now.Day + " ", day);
            Assert.Contains("txtPeriod TextView \"" + DateTime.Now.Year + "\"", year);
            Assert.Contains("txtPeriod TextView \"" + (DateTime.Now.Year - 1) + "\"", previousYear);
            Assert.Equal(12, _Columns(year).Length);
            Assert.NotEqual(_Columns(day), _Columns(year));
            Assert.NotEqual(_Columns(year), _Columns(previousYear));
        }

        static string[] _Columns(string screen) =>
            Regex.Match(screen, "lineBarChart1 CombinedChart \"([0-9. ]+)\"").Groups[1].Value.Split(' ');
    }
}
