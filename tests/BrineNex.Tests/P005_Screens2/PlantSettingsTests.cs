/*
 * Each test starts in demo mode, picks a plant by its place in the drawer (textview_title:2 or
 * :3), changes one setting, then leaves and reopens the screen and reads its last dump. Reopening
 * after back is what shows the choice was kept rather than only echoed by the dialog that set it.
 */
using System.Linq;
using Xunit;

namespace BrineNex.Tests.P005_Screens2
{
    /// <summary>
    /// Plant and hot water settings of the demo plants (chosen in the drawer), run as the host example
    /// runs the app, in demo mode: a choice made on a settings screen shows when the screen opens again.
    /// </summary>
    public class PlantSettingsTests
    {
        [Fact]
        public void The_hybrid_plant_chosen_in_the_drawer_keeps_the_hybrid_mode_picked_for_it()
        {
            // RdoButton:3 reads back as HyB_rBtnHPOnly; the model_hybrid line checks that the
            // drawer switched to the hybrid plant first.
            var output = P005_App.DemoHost.Run("click btnDemo", "click textview_title:3", "click lyt_plant_settings", "click lytHybridMode",
                "click RdoButton:3", "click dlg_button_done", "back", "click lyt_plant_settings");

            var reopened = P005_App.DemoHost.LastScreen(output, "PlantSettingsActivity");
            Assert.Contains("txt_selected_plant TextView \"model_hybrid\"", reopened);
            Assert.Contains("txtHybridMode TextView \"HyB_rBtnHPOnly\"", reopened);
        }

        [Fact]
        public void The_hybrid_plant_keeps_the_tank_charge_mode_picked_on_its_hot_water_screen()
        {
            var output = P005_App.DemoHost.Run("click btnDemo", "click textview_title:3", "click lyt_dhw_settings", "click LytTankChargeMode",
                "click RdoButton:2", "click dlg_button_done", "back", "click lyt_dhw_settings");

            Assert.Contains("TxtTankChargeModeSubtitle TextView \"hyb_tank_charging_augmented\"", P005_App.DemoHost.LastScreen(output, "DhwActivity"));
        }

        [Fact]
        public void The_heat_pump_plant_reloads_its_hot_water_items_and_shows_its_storage_temperature()
        {
            // The wait lets the hot water items reload before views dumps the screen.
            var output = P005_App.DemoHost.Run("click btnDemo", "click textview_title:2", "click lyt_dhw_settings", "wait 2", "views");

            Assert.Contains("TxtStorageTemp TextView \"48.0°\"", P005_App.DemoHost.LastScreen(output, "DhwActivity"));
        }

        [Theory]
        [InlineData("click lytResetStatistics", "click btnOk", "ResetStatisticsActivity")]
        [InlineData("click lytPlantPosition", "views", "PlantSettingsActivity")]
        public void Resetting_the_statistics_or_moving_a_demo_plant_is_not_even_asked(string open, string touch, string screen)
        {
            var output = P005_App.DemoHost.Run("click btnDemo", "click lyt_plant_settings", open, touch);

            // The last screen header in the output must still be the screen that was opened, so
            // the touch led nowhere else, and no dialog ever came over it.
            Assert.Equal("== " + screen, output.Split('\n').Last(l => l.StartsWith("== ")));
            Assert.DoesNotContain("== dialog over " + screen, output);
        }
    }
}
