using Xunit;

namespace BrineNex.Tests.P005_Screens4
{
    /// <summary>
    /// Signed in, the Wi-Fi set-up of a new gateway through the app's real Wi-Fi path: the phone's scan
    /// finds the gateway's access point and joins it, the gateway's set-up pages list the home network
    /// and take it with its password, and the cloud registers the gateway as a plant of the account.
    /// </summary>
    public class WiFiWizardSignedInTests
    {
        [Fact]
        public void The_wizard_sets_up_the_gateway_and_registers_it_refusing_a_non_ascii_password_and_an_empty_name_and_place()
        {
            var data = P005_App.DemoHost.NewDataFolder();
            var output = P005_App.DemoHost.RunIn(data, "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!",
                "click btnLogin", "click button_skip", "click btn_add_plant", "click btnLandingAddDevice", "click lytConnectNow",
                "click BtnReadInstructionsNext", "click BtnStartScanNext", "wait 12",
                "type TxtWifiPassword Inverno€2024", "click btnTryToConnect", "click dlg_button_done",
                "type TxtWifiPassword Inverno2024", "click btnTryToConnect", "wait 8", "click btnNext", "click dlg_button_done",
                "map 45.0703 7.6869 IT Via Po 1", "type txtPlantName Garden house", "click btnNext", "wait 5",
                "click btnFinish", "click button_skip");

            Assert.Contains("TxtSelectedSSID TextView \"CasaBerg\"", output);
            Assert.Contains("dlg_message TextView \"ErrWiFiPasswordIsInvalid\"", output);
            Assert.Matches("dlg_message TextView \"MsgAddressIsMandatory\\s+MsgNicknameIsMandatory\"", output);
            var home = P005_App.DemoHost.LastScreen(output, "HomeActivity");
            Assert.Matches("textview_title TextView \"Villa\"\n\\s*textview_title TextView \"Garden house\"\n\\s*txt_selected_plant TextView \"Garden house\"", home);

            // The cloud keeps the new plant: a new start lists it.
            var next = P005_App.DemoHost.LastScreen(P005_App.DemoHost.RunIn(data, "views"), "HomeActivity");
            Assert.Contains("textview_title TextView \"Garden house\"", next);
        }
    }
}
