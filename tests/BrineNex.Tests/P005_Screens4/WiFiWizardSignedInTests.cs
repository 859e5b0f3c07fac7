using Xunit;

namespace BrineNex.Tests.P005_Screens4
{
    /// <summary>
    /// Signed in, the Wi-Fi set-up of a new gateway on the stand-in phone, which has no Wi-Fi: the app's
    /// fake Wi-Fi services and mock registration, set by the cloud's debug properties (access point
    /// found and joined, its MAC address, the REM3 configuration downloaded, registration succeeded).
    /// </summary>
    public class WiFiWizardSignedInTests
    {
        [Fact]
        public void The_wizard_runs_from_its_first_step_to_its_end_with_a_typed_network_refusing_an_empty_password()
        {
            var output = P005_App.DemoHost.Run("click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!",
                "click btnLogin", "click button_skip", "click btn_add_plant", "click btnLandingAddDevice", "click lytConnectNow",
                "click BtnReadInstructionsNext", "click BtnStartScanNext", "wait 12", "views", "click btnEnterHiddenNetwork",
                "check checkShowDhcp", "pick spWifiAuth 4", "type txtSsid CasaBerg-5G", "click btnConfirm", "click dlg_button_done",
                "type txtWifiPassword Inverno2024", "click btnConfirm", "wait 16", "map 45.0703 7.6869 IT Via Po 1",
                "type txtPlantName Casa Berg", "click btnNext", "wait 4", "views", "click btnFinish");

            // The networks the gateway sees, from the downloaded configuration.
            Assert.Contains("TxtSelectedSSID TextView \"CasaBerg\"", output);
            Assert.Contains("dlg_message TextView \"ErrWiFiPasswordIsMandatory\"", output);
            var end = output.Substring(output.LastIndexOf("== WifiConfigWizardActivity"));
            Assert.Contains("btnFinish Button", end);
            Assert.Contains("== WifiCfgLandingPageActivity", end);
        }
    }
}
