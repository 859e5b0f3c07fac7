using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BrineNex.Tests.P005_Screens1
{
    /// <summary>
    /// The app started as the host example starts it (its own process, data in a new folder), in
    /// demo mode: the first touch chooses the demo on the welcome screen. Returns what the host
    /// printed, one block per screen that came up.
    /// </summary>
    internal static class DemoHost
    {
        public static string Run(params string[] touches)
        {
            var folder = Path.Combine(Path.GetTempPath(), "p005s1-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "DroidHost.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["TMPDIR"] = folder + "/";
            using (var process = Process.Start(start))
            {
                process.StandardInput.WriteLine("click btnDemo");
                foreach (var touch in touches) process.StandardInput.WriteLine(touch);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(120000));
                Assert.Equal(0, process.ExitCode);
                return output;
            }
        }

        /// <summary>The last block the host printed for the screen.</summary>
        public static string LastScreen(string output, string screen)
        {
            var at = output.LastIndexOf("== " + screen + "\n", StringComparison.Ordinal);
            Assert.True(at >= 0, screen + " never came up");
            var next = output.IndexOf("\n== ", at + 3, StringComparison.Ordinal);
            return next < 0 ? output.Substring(at) : output.Substring(at, next - at);
        }
    }
}
