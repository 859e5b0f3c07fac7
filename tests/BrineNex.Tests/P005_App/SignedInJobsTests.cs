/*
 * Runs account jobs through the app host on the first and second accounts of the cloud's data file
 * and checks each on the printed screens and in the cloud's state file. Guests are invited and
 * removed; profile and plant settings are saved and listed in the history; the second account
 * accepts its terms, sees its errors, resets the iMemory and answers two pushed remote-control
 * requests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BrineNex.Common.Communications.CloudMessages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// The jobs of a signed-in account, through the cloud stand-in's data file (stubs/Cloud/cloud.json),
    /// each read back from what the app shows and what the stand-in kept.
    /// </summary>
    public class SignedInJobsTests
    {
        /// <summary>
        /// Log-in touches of the first account, skipping the guide after log in.
        /// </summary>
        private static readonly string[] ms_anna = { "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!", "click btnLogin", "click button_skip" };

        // The privacy screen makes its second box on the first look-up, as the host makes views.
        internal static readonly string[] ms_chen = { "click tvLogin", "type txtUsr chen.wei@example.org", "type txtPwd Spring2025!", "click btnLogin",
            "click btnNext", "check checkbox1", "click btnNext", "check checkbox2", "click btnNext" };

        [Fact]
        public void Guests_are_listed_invited_by_a_well_formed_address_and_removed()
        {
            // An address with no domain part brings up the invalid-email dialog; the full address,
            // typed with capitals, is then sent, and the guest in the first row is removed.
            var output = DemoHost.Run(ms_anna.Concat(new[] { "click lyt_item_guest", "click btn_add_guest", "type edt_Email chen.wei@", "click btn_sendInvite",
                "click dlg_button_done", "type edt_Email Chen.Wei@example.org", "click btn_sendInvite",
                "click lyt_Guest_CurrentFromDay:1", "click buttonRemove", "click dlg_button_done" }).ToArray());

            // Splitting on the screen header and skipping the text before it, guests[0] is the
            // list as first shown and guests[1] the list after the invite.
            var guests = output.Split("== GuestActivity\n").Skip(1).ToArray();
            Assert.Contains("txt_ItemTitle TextView \"luca.bianchi@example.org\"", guests[0]);
            Assert.Contains("dlg_message TextView \"error_InvalidEmail\"", output);
            // The invited address, named as its account is; then the first guest removed.
            Assert.Matches("luca.bianchi@example.org\"[^=]*chen.wei@example.org\"\n\\s*txt_Subtitle TextView \"Wei Chen\"", guests[1]);
            // The last guest list has lost the first guest and keeps the invited one.
            var last = DemoHost.LastScreen(output, "GuestActivity");
            Assert.DoesNotContain("luca.bianchi", last);
            Assert.Contains("chen.wei@example.org", last);
        }

        [Fact]
        public void Profile_and_plant_settings_save_and_read_back_and_the_history_lists_the_change()
        {
            var data = DemoHost.NewDataFolder();
            // Picks the second measurement-system row, toggles push and mail error notifications,
            // places the plant on the map and resets statistics, reopening each screen to read its
            // change back, then opens the action history.
            var output = DemoHost.RunIn(data, ms_anna.Concat(new[] { "click lyt_profile", "click profileActivity_LytUserPreference", "click RdoButton:2",
                "click dlg_button_done", "click profileActivity_LytUserPreference", "back", "click lyt_plant_settings",
                "click lytErrorNotificationSettings", "click pushSwitch", "click mailSwitch", "back", "click lytErrorNotificationSettings", "back",
                "click lytPlantPosition", "map 45.0703 7.6869 IT Via Po 5", "click save", "click lytPlantPosition", "back",
                "click lytResetStatistics", "click btnOk", "click dlg_button_done", "click lytOpHistory" }).ToArray());

            Assert.Contains("profileActivity_TxtUserName TextView \"Anna Berg\"", output);
            Assert.Matches("°F-psi-kBTU/h\"\n\\s*RdoButton RadioButton \"\" \\[x\\]", DemoHost.LastScreen(output, "RadioButtonActivity"));
            Assert.Matches("pushSwitch SwitchCompat \"\" \\[ \\]\n\\s*mailSwitch SwitchCompat \"\" \\[x\\]", DemoHost.LastScreen(output, "ErrorNotificationSettingsActivity"));
            Assert.Contains("map 45.0703 7.6869 \"IT\" \"Via Po 5\"", DemoHost.LastScreen(output, "EditGmapsLocationActivity"));
            // The measurement system changed in this run first, then what the data file recorded.
            Assert.Matches("txt_title TextView \"ID_ACTION_ADDITIONAL_HOT_WATER_CHANGED\"[^=]*ID_ACTION_START_TIME_CHANGED[^=]*ID_ACTION_REPLANNING_CHANGED",
                DemoHost.LastScreen(output, "ActionHistoryActivity"));

            var home = _Cloud(data)["plants"][0];
            // umSys 1 is kept for the second row picked above.
            Assert.Equal(1, (int)home["lite"]["umSys"]);
            Assert.Equal("Via Po 5", (string)home["lite"]["location"]["addr"]);
            Assert.Equal(0, (int)home["statistics"]["burnerHours"]);
        }

        [Fact]
        public void The_second_account_accepts_its_terms_sees_its_errors_resets_the_iMemory_and_answers_remote_control()
        {
            // The same push line, a Base64 envelope of a request for the second account's gateway,
            // is sent twice: allowed the first time, denied the second.
            var request = "push " + _Pushed(new RemoteControlRequestNotification
                { GatewayId = "F0AD4E0A9C0D", GatewaySerial = "2130F0AD4E0A9C0D", RequestedOn = new DateTime(2024, 11, 5, 9, 0, 0, DateTimeKind.Utc) });
            var data = DemoHost.NewDataFolder();
            // Dismisses the non-blocking error dialog for good, opens the error details, switches
            // to the second and third plants in the drawer and resets the iMemory from hot water.
            var output = DemoHost.RunIn(data, ms_chen.Concat(new[] { "click notBlockingErrorDialogFragment_btnNotShowAgain", "click BtnErrorDetails", "back",
                "click textview_title:2", "click textview_title:3", "click lyt_dhw_settings", "click LytSlpResetIMemory", "click BtnOk",
                "click dlg_button_done", "back", request, "tap notification", "click BtnShowShowRemoteControlRequest", "click BtnAllowAccess",
                request, "click BtnShowShowRemoteControlRequest", "click BtnDenyAccess" }).ToArray());

            Assert.Contains("== PrivacyUserActivity", output);
            Assert.Contains("TxtErrorDescription TextView \"A 01 - Low water pressure\"", output);
            Assert.Contains("errorActivity_TxtErrorDescription TextView \"Low water pressure\"", output);
            Assert.Matches("txt_selected_plant TextView \"Workshop\"[^=]*txtBodyTitle TextView \"E 03\"", DemoHost.LastScreen(output, "BottomSheetBlockingErrorActivity"));
            Assert.Contains("dlg_title TextView \"SETTINGS_RESET_IMEMORY\"", output);
            // The request pushed and allowed is active; pushed again and denied, it is gone.
            Assert.Contains("LytRemoteControlActive ViewGroup\n", output);
            // Both remote-control rows are Gone on the last home screen, so neither an active nor
            // a pending request is left.
            Assert.Matches("LytRemoteControlActive ViewGroup \\(Gone\\)\n\\s*LytRemoteControlPending ViewGroup \\(Gone\\)", DemoHost.LastScreen(output, "HomeActivity"));

            var cloud = _Cloud(data);
            Assert.True((bool)cloud["accounts"][1]["AcceptCountrySpecificTermsAndConds"]);
            // The plant is found by the gateway id the pushed request named.
            var villa = cloud["plants"].Single(p => (string)p["lite"]["gwId"] == "F0AD4E0A9C0D");
            Assert.Equal(0, (int)villa["iMemory"]["learnedDays"]);
            // The denied request leaves remoteControl null.
            Assert.Equal(JTokenType.Null, villa["remoteControl"].Type);
        }

        /// <summary>
        /// Reads the cloud's state file from the data folder.
        /// </summary>
        private static JObject _Cloud(string data) =>
            JObject.Parse(File.ReadAllText(Path.Combine(data, "android-standin", "files", "cloud-standin.json")));

        /// <summary>The message as the cloud pushes it: an envelope named by the message's type, in JSON, in Base64.</summary>
        private static string _Pushed<T>(T message) where T : CloudMessage =>
            Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Header = typeof(T).FullName, Body = message })));
    }
}
