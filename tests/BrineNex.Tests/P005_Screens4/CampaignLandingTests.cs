using System.Linq;
using Xunit;

namespace BrineNex.Tests.P005_Screens4
{
    /// <summary>
    /// A campaign push (its data as the message's extras) raises a notification; its tap goes
    /// through the launcher to home, which opens the landing the push names.
    /// </summary>
    public class CampaignLandingTests
    {
        [Theory]
        [InlineData("smart_functions", "SmartFunctionsActivity")]
        [InlineData("nowhere", "HomeActivity")] // a landing the router does not know: home only
        public void A_tapped_campaign_notification_opens_its_landing(string landing, string screen)
        {
            var output = P005_App.DemoHost.Run("click btnDemo", "push campaign_id=7 landing=" + landing + " title=Tips", "tap notification");

            var tapped = output.Substring(output.IndexOf("[notification] Tips |  -> MyLauncherActivity"));
            var screens = tapped.Split('\n').Where(l => l.StartsWith("== ")).ToArray();
            Assert.Equal(new[] { "== " + screen }, screens);
        }
    }
}
