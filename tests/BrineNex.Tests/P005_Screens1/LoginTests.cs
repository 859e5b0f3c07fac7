using BrineNex.Tests.P005_App;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    public class LoginTests
    {
        [Fact]
        public void A_sign_in_without_user_name_is_refused_on_the_login_screen()
        {
            var output = DemoHost.Run("click tvLogin", "type txtPwd secret", "click btnLogin", "views");

            var dialog = DemoHost.LastScreen(output, "dialog over LoginActivity");
            Assert.Contains("dlg_message TextView \"Login_CredMissingErr_Message_\"", dialog);
            Assert.DoesNotContain("== HomeActivity", output);
        }
    }
}
