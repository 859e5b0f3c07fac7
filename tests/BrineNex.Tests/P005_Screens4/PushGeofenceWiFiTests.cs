using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using BrineNex.Common.Communications.CloudMessages;
using Newtonsoft.Json;
using Xunit;

namespace BrineNex.Tests.P005_Screens4
{
    /// <summary>
    /// Push messages, geofence transitions and the Wi-Fi set-up, run as the host example runs the
    /// app (its own process, its data in a folder of its own).
    /// </summary>
    public class PushGeofenceWiFiTests
    {
        [Fact]
        public void A_custom_message_pushed_to_the_receiver_shows_its_notification()
        {
            var output = _Start("push " + _Pushed(new CustomMessageNotification
                { GatewayId = "gw", UtcTimestamp = DateTime.UtcNow, Subject = "Service visit", Body = "Tomorrow at 9" }));

            Assert.Contains("[notification] Service visit | Tomorrow at 9", output);
        }

        [Theory]
        [InlineData("push bm90IGpzb24=")] // "not json": the parser gives nothing
        [InlineData(null)] // a gateway offline for a plant the phone does not know
        [InlineData("geofence exit unknown")] // a fence of a plant the phone does not keep
        public void What_the_app_cannot_read_or_place_posts_nothing_and_leaves_the_screen(string line)
        {
            line ??= "push " + _Pushed(new GatewayOfflineNotification { GatewayId = "unknown", UtcTimestamp = DateTime.UtcNow });

            var output = _Start(line, "views");

            Assert.DoesNotContain("[notification]", output);
            Assert.Contains("== WelcomeActivity", output.Substring(output.IndexOf("== WelcomeActivity") + 1));
        }

        /// <summary>
        /// The message as the cloud sends it: an envelope whose header is the message's full type
        /// name, in JSON, in Base64.
        /// </summary>
        private static string _Pushed<T>(T message) where T : CloudMessage
        {
            var envelope = new { Header = typeof(T).FullName, Body = message };
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(envelope)));
        }

        /// <summary>
        /// Runs the host with the lines as its input and gives what it printed.
        /// </summary>
        private static string _Start(params string[] lines)
        {
            var data = Path.Combine(Path.GetTempPath(), "p005s4-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "DroidHost.dll") + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            start.Environment["TMPDIR"] = data + "/";
            using (var process = Process.Start(start))
            {
                process.StandardInput.WriteLine(string.Join("\n", lines));
                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                return output;
            }
        }
    }
}

namespace BrineNex.Tests.P005_Screens4
{
    using Android.Content;
    using Android.Gms.Location;
    using Android.Runtime;
    using Android.StandIn;
    using Android.Views;
    using Android.Widget;
    using BrineNex.Mobile;
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Repos;
    using BrineNex.Mobile.Geofencing;
    using BrineNex.Mobile.WiFiConfiguration;
    using UtilsLite.Patterns;

    /// <summary>
    /// The Wi-Fi set-up wizard and a geofence transition in this process, the app started once as
    /// the host starts it (only these tests start the app here).
    /// </summary>
    public class WiFiWizardAndGeofenceTests
    {
        private static readonly MyApplication ms_app = _StartApp();

        private static MyApplication _StartApp()
        {
            UiThread.Attach();
            var app = new MyApplication(System.IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            app.OnCreate();
            return app;
        }

        [Fact]
        public void The_wizard_refuses_a_malformed_gateway_serial_and_takes_a_good_one_to_plant_registration()
        {
            UiThread.Attach();
            UiThread.Run(() => WifiConfigWizardActivity.StartMe(ms_app));
            UiThread.RunUntilIdle();

            _Touch("lytProductOnline", v => v.PerformClick());
            _Touch("txtSerialNumber", v => ((TextView)v).Text = "1234");
            _Touch("BtnPlantSerialAddDevice", v => v.PerformClick());
            Assert.NotNull(_OnScreen("txtSerialNumber"));

            _Touch("txtSerialNumber", v => ((TextView)v).Text = "ABC123456789");
            _Touch("BtnPlantSerialAddDevice", v => v.PerformClick());
            Assert.Null(_OnScreen("txtSerialNumber"));
            Assert.NotNull(_OnScreen("maps_fragment"));
            Assert.IsType<WifiConfigWizardActivity>(ActivityHost.Current);
        }

        [Fact]
        public void A_geofence_exit_for_a_plant_with_geofencing_is_recorded_and_the_plant_stays_subscribed()
        {
            var app = ms_app;
            UiThread.Attach();
            var database = InjectableBase.DependencyResolver.Value.Resolve<IDatabase>();
            database.Plants.AddOrUpdate(new Plant { GatewayId = "gw-geo", GatewaySerial = "GEO123456789", SystemType = eGwSystemType.WInLAN, LinkType = eGwLinkType.DNS_MQTT });
            var preference = database.Preferences.GetDefault();
            preference.PlantsWithGeofencing.Add("gw-geo");
            database.Preferences.AddOrUpdate(preference);

            var exit = new Intent(app, typeof(GeofenceBroadcastReceiver));
            exit.PutExtra(GeofencingEvent.ExtraTransition, Android.Gms.Location.Geofence.GeofenceTransitionExit);
            exit.PutExtra(GeofencingEvent.ExtraTriggeringRequestIds, new[] { "gw-geo" });
            UiThread.Run(() => new GeofenceBroadcastReceiver().OnReceive(app, exit));
            UiThread.RunUntilIdle();

            Assert.Contains(database.Geofences.All(), g => g.GatewayId == "gw-geo" && g.Event == eGeofenceEvent.Exit);
            Assert.Contains("gw-geo", database.Preferences.GetDefault().PlantsWithGeofencing);
        }

        private static View _OnScreen(string id) => ViewTree.FindOnScreen(ResourceNames.IdOf(id));

        private static void _Touch(string id, System.Action<View> touch)
        {
            var view = _OnScreen(id);
            Assert.NotNull(view);
            UiThread.Run(() => touch(view));
            UiThread.RunUntilIdle();
        }
    }
}
