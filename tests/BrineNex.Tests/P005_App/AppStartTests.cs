using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// The app started as the host example starts it (its own process: the application's
    /// registries are set once per process), with its data in a folder of its own.
    /// </summary>
    public class AppStartTests
    {
        [Fact]
        public void A_first_start_builds_the_app_and_reaches_the_welcome_screen()
        {
            var output = _Start(_NewDataFolder(), "views");

            Assert.Contains("== WelcomeActivity", output);
            Assert.Contains("btnDemo", output);
        }

        [Fact]
        public void A_second_start_with_a_stored_demo_plant_goes_past_the_launcher_to_home()
        {
            var data = _NewDataFolder();
            Assert.Contains("== HomeActivity", _Start(data, "click btnDemo"));

            var second = _Start(data, "");

            Assert.Contains("== HomeActivity", second);
            Assert.DoesNotContain("== WelcomeActivity", second);
        }

        private static string _NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "p005-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Runs the host with the touches as its input; the stand-in keeps the app's data under
        /// TMPDIR.
        /// </summary>
        private static string _Start(string dataFolder, string touches)
        {
            var host = Path.Combine(AppContext.BaseDirectory, "DroidHost.dll");
            var start = new ProcessStartInfo("dotnet", "\"" + host + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["TMPDIR"] = dataFolder + "/";
            using (var process = Process.Start(start))
            {
                process.StandardInput.WriteLine(touches);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }
    }
}
