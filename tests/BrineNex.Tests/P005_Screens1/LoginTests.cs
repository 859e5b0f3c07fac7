/*
 * Signs in with only a password or only a user name typed; each must be refused in a dialog over
 * the login screen, and home must never come up.
 */
using BrineNex.Tests.P005_App;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    public class LoginTests
    {
        [Theory]
        [InlineData("type txtPwd secret", "Login_CredMissingErr_Message_")]
        [InlineData("type txtUsr someone@example.com", "Login_PwdMissingErr_Message_")]
        public void A_sign_in_without_user_name_or_password_is_refused_on_the_login_screen(string typed, string message)
        {
            var output = DemoHost.Run("click tvLogin", typed, "click btnLogin", "views");

            // The message is looked for only in the last dialog over the login screen, not in the
            // whole output.
            var dialog = DemoHost.LastScreen(output, "dialog over LoginActivity");
            Assert.Contains("dlg_message TextView \"" + message + "\"", dialog);
            Assert.DoesNotContain("== HomeActivity", output);
        }
    }
}
