/*
 * Runs the demo host from scripts of newline-separated commands (click, page, slide, back, wait)
 * and checks the screen dumps it prints, where each screen starts with a "== " header. ZoneProgram
 * is the shared prefix that reaches the day editor, and the "page" line that follows it supplies
 * the web page's JSON answer. _Day cuts one day's rows out of a printed week so that an assertion
 * sees only that day. The last test checks the stored value in a copy of the signed-in data as
 * well as on screen.
 */
using System;
using System.Linq;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_Screens3
{
    /// <summary>
    /// The week program's day editor (a web page: the host hands in the page's answer with a
    /// "page" line), its copy dialog and the program temperatures, in demo mode from the start.
    /// </summary>
    public class DayProgramTests
    {
        /// <summary>
        /// Every test that uses this prefix appends a "page" line next, so these commands must end
        /// with the day editor open.
        /// </summary>
        const string ZoneProgram = "click btnDemo\nclick lyt_item_time_prog\nclick zoneName\nclick prog-red-temp-mon\nclick mainView\n";

        [Fact]
        public void A_day_edited_and_copied_to_another_is_saved_to_the_demo_plant_and_read_back()
        {
            // The page answer has three slices: 10° from 00:00, 21° from 06:30 and 10° again from
            // 22:00. It is saved, copied through the copy dialog, and then the zone is reopened
            // after the wait.
            var output = Run(ZoneProgram + "page {\"Success\":true,\"Data\":[{\"from\":\"00:00\",\"temp\":10},{\"from\":\"06:30\",\"temp\":21},{\"from\":\"22:00\",\"temp\":10}]}\n"
                + "click BtnSave\nclick lytCopy:1\nclick chkDay:2\nclick btnSave\nback\nwait 6\nclick zoneName");

            // LastScreen picks the final TimeProgActivity dump, which is the week as read back
            // after the wait.
            var week = LastScreen(output, "TimeProgActivity");
            // Saving from the editor must lead to the zones summary somewhere after the editor
            // first appears.
            Assert.Contains("== ZonesSummaryActivity", output.Substring(output.IndexOf("== EditDayActivity", StringComparison.Ordinal)));
            foreach (var day in new[] { "Monday", "Wednesday" })
                Assert.Matches("\"06:30\"(.|\n)*\"21°\"(.|\n)*\"22:00\"", _Day(week, day));
            Assert.DoesNotContain("21°", _Day(week, "Tuesday"));
        }

        [Fact]
        public void The_day_editor_refuses_more_switches_than_the_plant_takes()
        {
            var slices = string.Empty;
            // Builds 14 slices, 00:00 to 13:00, alternating 10 and 21. Hour 0 gives
            // ,{"from":"00:00","temp":10}, and Substring(1) below drops the leading comma.
            for (var hour = 0; hour < 14; hour++) slices += $",{{\"from\":\"{hour:00}:00\",\"temp\":{(hour % 2 == 0 ? 10 : 21)}}}";
            var output = Run(ZoneProgram + "page {\"Success\":true,\"Data\":[" + slices.Substring(1) + "]}\nclick BtnSave");

            // Only the last screen dump counts: it must be the refusal dialog, still over the
            // editor.
            var last = output.Substring(output.LastIndexOf("== ", StringComparison.Ordinal));
            Assert.StartsWith("== dialog over EditDayActivity", last);
            Assert.Contains("dlg_message TextView \"thereAreTooManySwitches\"", last);
        }

        [Fact]
        public void The_hot_water_program_comfort_temperature_is_changed_and_read_back()
        {
            // The fourth zone entry is the hot water program. The value is slid, confirmed, and
            // after the wait the dialog is opened again.
            var output = Run("click btnDemo\nclick lyt_item_time_prog\nclick zoneName:4\nclick btnChangeTemp\nslide sldValue:3 29\nclick btnOk\nwait 6\nclick btnChangeTemp");

            // 57° must appear somewhere in the output, while the reopened dialog must show 59° and
            // no longer 57°.
            Assert.Contains("txtValue TextView \"57°\"", output);
            var reread = LastScreen(output, "SliderDialogActivity");
            Assert.Contains("txtValue TextView \"59°\"", reread);
            Assert.DoesNotContain("\"57°\"", reread);
        }

        [Fact]
        public void A_heating_zone_program_comfort_temperature_is_changed_and_read_back()
        {
            // Works on a copy so that this run's changes stay out of the shared SignedIn data.
            var data = P005_App.SignedIn.Copy();
            var output = RunIn(data, "click lyt_item_time_prog", "click zoneName:1", "click ctvClose", "click btnChangeTemp",
                "slide sldValue:3 24", "click btnOk", "wait 6", "click btnChangeTemp");

            Assert.Contains("txtDescription TextView \"s_weekProgHeatCoolWithoutSilence\"", output);
            Assert.Contains("txtValue TextView \"22.0°\"", LastScreen(output, "SliderDialogActivity"));
            // Reads back from the copied plant data the ZoneComfortTemp item of zone 1, which must
            // now hold 22.
            Assert.Equal(22m, (decimal)P005_App.SignedIn.Plant(data, "F0AD4E0A1B2C")["items"]
                .Single(i => (string)i["id"] == "ZoneComfortTemp" && (int)i["zone"] == 1)["value"]);
        }

        /// <summary>The rows of one day on the week program as the host printed them.</summary>
        static string _Day(string week, string day)
        {
            var at = week.IndexOf("txtDayOfWeek TextView \"" + day + "\"", StringComparison.Ordinal);
            // "txtDayOfWeek" is 12 characters long, so the search starts past this day's own
            // header and finds the next day's header. When no next header exists, the day runs to
            // the end of the dump.
            var next = week.IndexOf("txtDayOfWeek", at + 12, StringComparison.Ordinal);
            return next < 0 ? week.Substring(at) : week.Substring(at, next - at);
        }
    }
}
