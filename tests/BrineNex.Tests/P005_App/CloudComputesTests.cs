using System;
using Xunit;
using static BrineNex.Tests.P005_App.DemoHost;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// What the cloud stand-in computes, read back on Home's home once the app has fetched its zones again
    /// (the phone's clock set past the app's cache time): a zone's desired temperature by its mode and
    /// program, and the temperatures in the profile's measurement system.
    /// </summary>
    public class CloudComputesTests
    {
        [Fact]
        public void The_dial_and_program_temperatures_are_read_back_and_in_fahrenheit_converted_both_ways()
        {
            var data = SignedIn.Copy();
            var output = RunIn(data, "knob HomeKnobButton:1 0.8", "wait 7", "clock 6", "wait 8", "views",
                "click lyt_profile", "click profileActivity_LytUserPreference", "click RdoButton:2", "click dlg_button_done", "back", "clock 6", "wait 8", "views",
                "knob HomeKnobButton:1 0.6", "wait 7", "click BtnActivateProgram", "click btnOk", "wait 7", "clock 6", "wait 8", "views");

            // Manual: the dial's 24.5, refetched; in °F the same zone at 76.1.
            Assert.Contains("HomeKnobButton \"24.5°\"", LastScreen(output.Substring(0, output.IndexOf("== ProfileActivity")), "HomeActivity"));
            Assert.Contains("HomeKnobButton \"76.1°\"", LastScreen(output.Substring(0, output.LastIndexOf("== dialog over HomeActivity")), "HomeActivity"));
            // The dial's 69.9°F kept in °C; in program, the slice now of program 1 (plant time UTC+1): comfort or economy (17°C).
            var zone = SignedIn.Plant(data, "F0AD4E0A1B2C")["items"];
            Assert.Contains(zone, i => (string)i["id"] == "ZoneComfortTemp" && (int)i["zone"] == 1 && (decimal)i["value"] == 21.06m);
            var now = DateTime.UtcNow.AddHours(1);
            var weekend = now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
            var comfort = now.TimeOfDay >= TimeSpan.FromMinutes(weekend ? 480 : 390) && now.TimeOfDay < TimeSpan.FromMinutes(weekend ? 1380 : 1320);
            Assert.Contains("HomeKnobButton \"" + (comfort ? "69.9" : "62.6") + "°\"", LastScreen(output, "HomeActivity"));
        }
    }
}
