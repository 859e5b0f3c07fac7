/*
 * Each test hands its touch lines to DemoHost.Run through _Start and checks the text that comes
 * back, where a screen starts with a line "== Name" and its views follow with their text. The
 * tests share no fields, and each one begins from the start screen with its own first touch.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BrineNex.Tests.P005_Screens2
{
    /// <summary>
    /// Error, profile, assistance and guest screens, run as the host example runs the app (its own
    /// process, its data in a folder of its own), in demo mode.
    /// </summary>
    public class ErrorsProfileAssistanceTests
    {
        [Fact]
        public void The_demo_error_account_shows_its_blocking_error_and_then_its_details()
        {
            var output = _Start("click tvLogin", "type txtUsr err@demo.com", "type txtPwd x", "click btnLogin", "click btnDetails");

            Assert.Contains("== BottomSheetBlockingErrorActivity", output);
            Assert.Contains("txtBodyTitle TextView \"101\"", output);
            Assert.Contains("== ErrorActivity", output);
            Assert.Contains("errorActivity_TxtErrorDescription TextView \"Overheat\"", output);
            Assert.Contains("errorActivity_TxtPhone TextView \"+390000000000\"", output);
        }

        [Fact]
        public void Profile_and_assistance_show_the_demo_account_and_its_assistance_centre()
        {
            var output = _Start("click btnDemo", "click lyt_profile", "click lyt_assistance");

            // The assistance centre shows the same phone number as the error screen above.
            Assert.Contains("profileActivity_TxtUserName TextView \"Mario Rossi\"", output);
            Assert.Contains("== AssistanceActivity", output);
            Assert.Contains("txt_phone TextView \"+390000000000\"", output);
        }

        /// <summary>
        /// Each row opens a screen and tries a change that the demo account may not make. Both
        /// DoesNotContain checks run for both rows, so each row also proves that neither the
        /// preference picker nor the guest screen ever opened.
        /// </summary>
        [Theory]
        [InlineData("click lyt_profile", "click profileActivity_LytUserPreference", "common_infoDemoMode")]
        [InlineData("click lyt_item_guest", "views", "Guest Demo Error")]
        public void A_change_the_demo_account_may_not_make_is_refused_with_a_message(string open, string change, string message)
        {
            var output = _Start("click btnDemo", open, change);

            Assert.Contains("dlg_message TextView \"" + message + "\"", output);
            Assert.DoesNotContain("== RadioButtonActivity", output);
            Assert.DoesNotContain("== GuestActivity", output);
        }

        [Fact]
        public void A_plant_setting_changed_reads_back_and_the_action_history_is_listed()
        {
            // The typed name is saved on btnOk and read back on the plant settings screen before
            // the action history opens, which lists ID_HOLIDAY among its entries.
            var output = _Start("click btnDemo", "click lyt_plant_settings", "click lytPlantName", "type EdtInput Villa Test", "click btnOk", "click lytOpHistory");

            Assert.Contains("txtPlantName TextView \"Villa Test\"", output);
            Assert.Contains("== ActionHistoryActivity", output);
            Assert.Contains("txt_title TextView \"ID_HOLIDAY\"", output);
        }

        private static string _Start(params string[] lines) => P005_App.DemoHost.Run(lines);
    }
}
