using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// Log in with the account of the cloud stand-in's data file (stubs/Cloud/cloud.json), as the host
    /// starts it: a wrong password is refused, the right one leads (past the first log in's guide) to
    /// home of the account's first plant, whose dial setting the cloud keeps for the next start.
    /// </summary>
    public class AccountLoginTests
    {
        [Fact]
        public void Log_in_reaches_home_of_the_first_plant_and_its_dial_setting_is_read_back_at_the_next_start()
        {
            var data = DemoHost.NewDataFolder();
            var first = DemoHost.RunIn(data, "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd wrong", "click btnLogin",
                "click dlg_button_done", "type txtPwd Winter2024!", "click btnLogin", "click button_skip", "views", "knob HomeKnobButton:1 0.9", "wait 7");

            Assert.Contains("dlg_message TextView \"Login_WrongCred_Message_\"", first);
            // The drawer lists the account's plants; home is the first's, its two zones as the data file has them.
            var home = first.Substring(first.IndexOf("== HomeActivity"));
            Assert.Matches("textview_title TextView \"Home\"\n\\s*textview_title TextView \"Lake house\"\n(\\s*textview_title TextView \"[^\"]*\"\n)*\\s*txt_selected_plant TextView \"Home\"", home);
            // The second zone is in program: its comfort or economy temperature, by its program's slice now.
            Assert.Matches("HomeKnobButton \"21.0°\"[^=]*HomeKnobButton \"(19.5|16.0)°\"", home);

            var next = DemoHost.LastScreen(DemoHost.RunIn(data, "views"), "HomeActivity");
            Assert.Matches("HomeKnobButton \"27.0°\"[^=]*HomeKnobButton \"(19.5|16.0)°\"", next);
            var cloud = JObject.Parse(File.ReadAllText(Path.Combine(data, "android-standin", "files", "cloud-standin.json")));
            Assert.Equal(27m, cloud["plants"][0]["items"].Single(i => (string)i["id"] == "ZoneComfortTemp" && (int)i["zone"] == 1)["value"].Value<decimal>());
        }
    }
}
