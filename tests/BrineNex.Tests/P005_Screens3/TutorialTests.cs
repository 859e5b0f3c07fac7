/*
 * Starts the demo host in demo mode, plays a script of touches, and checks that the last screens
 * the host reports are exactly the expected ones, in order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_Screens3
{
    /// <summary>
    /// A screen's tutorial, shown over it (on the first visit, or from its icon), in demo mode from the start.
    /// </summary>
    public class TutorialTests
    {
        [Theory]
        [InlineData("click lyt_consumption\nclick btnClose\nclick lyt_trend\nclick btnReadMore\nclick mainView\nback\nclick btnReadMore",
            "ConsumptionTrendActivity ConsumptionDetailsTutorialActivity ConsumptionDetailsActivity ConsumptionTrendActivity ConsumptionDetailsActivity")]
        [InlineData("click IcoTutorial\nclick ctvClose", "WelcomeActivity HomeActivity HomeTutorialActivity HomeActivity")]
        public void A_tutorial_comes_up_over_its_screen_on_the_first_visit_or_from_its_icon_and_a_tap_closes_it(string touches, string expected)
        {
            // The script always begins with "click btnDemo", so each case runs in demo mode from
            // the first screen.
            var output = Run("click btnDemo\n" + touches);

            // The host reports each screen it opens on its own line as "== Name". Multiline mode
            // lets ^ and $ match at every line of the output.
            var screens = Regex.Matches(output, "^== (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
            var names = expected.Split(' ');
            // Only the tail is compared. In the second case there are four names, so the last four
            // screen lines must be WelcomeActivity, HomeActivity, HomeTutorialActivity and
            // HomeActivity. Any screens before them are ignored.
            Assert.Equal(names, screens[^names.Length..]);
        }
    }
}
