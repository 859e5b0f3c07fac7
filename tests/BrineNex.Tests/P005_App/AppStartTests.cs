/*
 * Starts the app host twice: in a fresh data folder it opens on the welcome screen with its demo
 * button, and a folder where demo mode was chosen makes the next start open home directly, still
 * in demo.
 */
using Xunit;

namespace BrineNex.Tests.P005_App
{
    public class AppStartTests
    {
        [Fact]
        public void A_first_start_builds_the_app_and_reaches_the_welcome_screen()
        {
            var output = DemoHost.Run("views");

            Assert.Contains("== WelcomeActivity", output);
            Assert.Contains("btnDemo", output);
        }

        [Fact]
        public void A_second_start_with_a_stored_demo_plant_goes_past_the_launcher_to_home()
        {
            var data = DemoHost.NewDataFolder();
            Assert.Contains("== HomeActivity", DemoHost.RunIn(data, "click btnDemo"));

            // An empty touch restarts the host on the same data folder and only prints what comes
            // up.
            var second = DemoHost.RunIn(data, "");

            Assert.Contains("== HomeActivity", second);
            Assert.DoesNotContain("== WelcomeActivity", second);
            // Still signed in to demo: the drawer lists the demo plants.
            Assert.Contains("textview_title TextView \"model_galevo\"", second);
        }
    }
}
