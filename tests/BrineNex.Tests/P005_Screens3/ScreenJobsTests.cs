using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BrineNex.Tests.P005_Screens3
{
    /// <summary>
    /// Support, consumption reports, time programs and diagnostics, each run from the start as the
    /// host example runs it (its own process), in demo mode, by typed touches.
    /// </summary>
    public class ScreenJobsTests
    {
        const string Demo = "click btnDemo\n";
        const string Consumptions = Demo + "click lyt_consumption\nclick btnClose\n";

        [Fact]
        public void Support_shows_the_guide_a_how_to_and_a_frequent_question()
        {
            var output = _Start(Demo + "click lyt_support\nclick cardGuide\nback\nclick cardWeeklyProg\nback\nclick lytFirst\nviews");

            Assert.Contains("== GuideActivity", output);
            Assert.Contains("title TextView \"preset_seasonal_enter\"", output);
            Assert.Contains("title TextView \"your_home_heating_system\"", output);
        }

        [Fact]
        public void The_consumption_overview_sums_the_demo_plant_sequences_for_the_month()
        {
            var output = _Start(Consumptions + "views");

            Assert.Matches("TxtCenterVal TextView \"[1-9][0-9]*\"", output);
            Assert.Contains("txtCenterUnit TextView \"msg_gas_energy_kilowatthour\"", output);
        }

        [Fact]
        public void Consumption_tips_are_listed_and_a_proactive_saving_switched_on()
        {
            Assert.Contains("tipsListView RecyclerView", _Start(Consumptions + "click lyt_tips\nviews"));
            // Switched on, the zones' time program mode is read back when the screen opens again.
            var saving = _Start(Consumptions + "click lyt_recommendations\nclick switchProg\nback\nclick lyt_recommendations\nviews");
            Assert.Contains("switchProg SwitchCompat \"\" [x]", P005_App.DemoHost.LastScreen(saving, "ConsumptionProactiveSavingActivity"));
            // Economical temperatures turned off with a comfort temperature picked from the sheet.
            var eco = _Start(Consumptions + "click lyt_recommendations\nclick switchEcoTemp\nclick txtComfortTemp\nclick TemperatureCard:5\nviews\nclick btnDiaOk\nviews");
            Assert.Contains("txtComfortTemp TextInputEditText \"12°C\"", eco);
        }

        [Fact]
        public void A_scenario_is_saved_under_its_name_and_applied_a_standard_one_converted_and_an_empty_name_is_refused()
        {
            var output = _Start(Demo + "click lyt_item_time_prog\nclick zoneName\nclick btnSaveAsScenario\nclick btnSave\nclick btnSaveAsScenario\ntype TxtScenarioName Weekdays\nclick btnSave\nclick btnScenario\nviews\nclick root:5\nclick btn_apply\nviews"
                + "\nclick btnScenario\nclick root:2\nclick btn_apply\nwait 8\nviews");

            Assert.Contains("== ScenarioListActivity", output);
            Assert.Contains("list_title TextView \"Weekdays\"", output);
            Assert.DoesNotContain("list_title TextView \"\"", output);
            var family = output.LastIndexOf("== ScenarioListActivity");
            var applied = output.Substring(0, family);
            applied = applied.Substring(applied.LastIndexOf("== "));
            Assert.Contains("== TimeProgActivity", applied);
            Assert.Contains("txtNameScenario TextView \"Weekdays\"", applied);
            // The standard Family scenario (comfort or reduced) on the zone's temperature program: comfort 20° from 05:30.
            Assert.Matches("\"Monday\"\\s+lytCopy LinearLayout\\s+lytTimeProgBar LinearLayout\\s+- TextView \"05:30\"\\s+- TextView \"17.5°\"\\s+- TextView \"20°\"",
                P005_App.DemoHost.LastScreen(output.Substring(family), "TimeProgActivity"));
        }

        static string _Start(string touches) => P005_App.DemoHost.Run(touches);
    }
}
