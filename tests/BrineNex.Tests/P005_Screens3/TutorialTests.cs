using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_Screens3
{
    /// <summary>
    /// A screen's tutorial, shown over it on the first visit, in demo mode from the start.
    /// </summary>
    public class TutorialTests
    {
        [Fact]
        public void The_consumption_details_tutorial_is_shown_on_the_first_visit_only_and_closed_by_a_tap()
        {
            var output = Run("click btnDemo\nclick lyt_consumption\nclick btnClose\nclick lyt_trend\nclick btnReadMore\nclick mainView\nback\nclick btnReadMore");

            var screens = Regex.Matches(output, "^== (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToArray();
            Assert.Equal(new[] { "ConsumptionTrendActivity", "ConsumptionDetailsTutorialActivity", "ConsumptionDetailsActivity",
                                 "ConsumptionTrendActivity", "ConsumptionDetailsActivity" }, screens[^5..]);
        }
    }
}
