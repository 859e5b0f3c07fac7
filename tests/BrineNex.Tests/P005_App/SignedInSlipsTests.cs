using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// Signed in with the data file's accounts: a change to Cabin (the second account's), whose gateway is
    /// offline, fails as the cloud refuses it (the error dialog, its resync, the screen usable after); Chalet's
    /// zones summary; a geofence left and entered; a touch on a view that is Gone; the wizard's Wi-Fi password
    /// never typed.
    /// </summary>
    public class SignedInSlipsTests
    {
        [Fact]
        public void A_refused_change_shows_its_dialog_and_the_app_goes_on()
        {
            var data = NewDataFolder();
            var output = RunIn(data, SignedInJobsTests.ms_chen.Concat(new[] { "click notBlockingErrorDialogFragment_btnNotShowAgain",
                "click choose-appliance-Cabin", "knob HomeKnobButton:1 0.9", "wait 6", "click btnResync", "click lyt_item_time_prog",
                "click prog-dhw", "click ctvClose", "click btnChangeTemp", "slide sldValue:3 10", "click btnOk", "wait 3", "click btnCancel", "back",
                "click lyt_dhw_settings", "click LytTemp", "slide sldValue:3 5", "click btnOk", "wait 4", "click btnResync", "wait 4" }).ToArray());

            // The zone temperature refused: its dialog, resynced; home shows the cloud's 20° again.
            Assert.Matches("== dialog over HomeActivity\n    txtOperationName TextView \"error_zone_target_operation\"\n    btnCancel Button \"\"\n    btnResync Button \"\"\n== HomeActivity[^=]*HomeKnobButton HomeKnobButton \"20.0°\"", output);
            // The hot water's program temperature refused: closing its dialog leaves the program, not the loading overlay.
            Assert.Matches("== dialog over TimeProgActivity[^=]*== TimeProgActivity[^=]*== ZonesSummaryActivity", output);
            // The hot water's temperature refused on its screen: its resync reloads the hot water (the cloud's 47°, or 40° in its
            // program's economy slice), no second dialog.
            Assert.Matches("== dialog over DhwActivity[^=]*btnResync Button \"\"\n== DhwActivity[^=]*TxtTempValue TextView \"(47|40).0°\"", output);
            Assert.Single(Regex.Matches(output, "== dialog over DhwActivity"));
            Assert.Equal(20m, (decimal)SignedIn.Plant(data, "F0AD4E0A0C1D")["items"].Single(i => (string)i["id"] == "ZoneComfortTemp")["value"]);
        }

        [Fact]
        public void The_BSB_summary_the_geofence_events_and_gone_views_hold()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "click lyt_item_smart_fun", "click choose-appliance-Chalet", "click imgReduced", "click btnOk", "click lyt_item_time_prog",
                "click textview_title:3", "click lyt_item_smart_fun", "click lytGeofencing", "click btnSwitch", "click dlg_button_done",
                "click dlg_button_done", "geofence exit F0AD4E215A01", "geofence enter F0AD4E215A01");

            Assert.Contains("no view lyt_item_smart_fun on screen", output); // Gone on Home's drawer
            var summary = LastScreen(output, "ZonesSummaryActivity");
            Assert.Contains("zoneProgStateMessage TextView \"const_text_prog_status_eco\"", summary);
            Assert.Contains("zoneName TextView \"DhwName\"\n        zoneProgStateMessage TextView \"const_text_prog_status_on\"", summary);
            Assert.Equal(new[] { 3, 2 }, SignedIn.Plant(data, "F0AD4E215A01")["geofenceEvents"].Select(e => (int)e["Event"]).TakeLast(2));
        }
    }

    public class SignedInWiFiPasswordTests
    {
        [Fact]
        public void The_wizard_goes_on_with_the_Wi_Fi_password_never_typed()
        {
            var output = RunIn(SignedIn.Copy(), "click btn_add_plant", "click btnLandingAddDevice", "click lytConnectNow",
                "click BtnReadInstructionsNext", "click BtnStartScanNext", "wait 15", "click btnTryToConnect", "views");

            Assert.DoesNotContain("no view btnTryToConnect", output);
            Assert.Contains("txtProgress TextView \"wizStepOfSteps\"", LastScreen(output, "WifiConfigWizardActivity"));
        }
    }
}
