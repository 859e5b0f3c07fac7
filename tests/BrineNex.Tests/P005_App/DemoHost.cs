using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace BrineNex.Tests.P005_App
{
    /// <summary>
    /// The app started as the host example starts it (its own process: the application's
    /// registries are set once per process; data in a folder of its own) and touched as a person
    /// would ("click btnDemo" on the welcome screen for demo mode). Returns what the host printed,
    /// one block per screen that came up.
    /// </summary>
    internal static class DemoHost
    {
        public static string Run(params string[] touches)
        {
            return RunIn(NewDataFolder(), touches);
        }

        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "p005-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Runs the host with the touches as its input; the stand-in keeps the app's data under TMPDIR.</summary>
        public static string RunIn(string dataFolder, params string[] touches)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "DroidHost.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["TMPDIR"] = dataFolder + "/";
            using (var process = Process.Start(start))
            {
                foreach (var touch in touches) process.StandardInput.WriteLine(touch);
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                // A host that does not end (the app's UI thread blocked) fails its test, not the run.
                if (!process.WaitForExit(300000)) process.Kill(true);
                Assert.True(output.Wait(10000) && process.HasExited && process.ExitCode == 0, "the host did not end: " + (output.IsCompleted ? output.Result : string.Empty));
                return output.Result;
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
