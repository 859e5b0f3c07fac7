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
        public void What_the_app_cannot_read_or_place_posts_nothing_and_leaves_the_screen(string line)
        {
            line ??= "push " + _Pushed(new GatewayOfflineNotification { GatewayId = "unknown", UtcTimestamp = DateTime.UtcNow });

            var output = _Start(line, "views");

            Assert.DoesNotContain("[notification]", output);
            Assert.Contains("== WelcomeActivity", output.Substring(output.IndexOf("== WelcomeActivity") + 1));
        }

        [Fact]
        public void Geofencing_switched_on_asks_location_watches_the_plant_and_puts_its_zone_on_its_program()
        {
            // The fence asks for fine location (granted) and the plant's place (the map, left).
            var output = _Start("click btnDemo", "push campaign_id=7 landing=geofencing title=Tips", "tap notification",
                "click btnSwitch", "click dlg_button_done", "click dlg_button_done", "back", "geofence enter GALEVO",
                "push campaign_id=7 landing=smart_functions title=Tips", "tap notification");

            var geofencing = P005_App.DemoHost.LastScreen(output, "GeofencingSmartFunctionActivity");
            Assert.Contains("btnSwitch SwitchCompat \"\" [x]", geofencing);
            Assert.Contains("txtTab1Subtitle TextView \"devices_title 1\"", geofencing); // this phone, watching
            Assert.DoesNotContain("[geofence] none watched", output);
            var overview = P005_App.DemoHost.LastScreen(output, "SmartFunctionsActivity");
            Assert.Contains("txtPreHeatingMode TextView \"smart_function_pre_heating_not_scheduled\"", overview);
            Assert.Contains("txtPreHeatingState TextView \"SmartFunction_Off\"", overview);
        }

        [Fact]
        public void The_wizard_adds_a_product_online_from_its_first_screen_to_the_gateway_registration()
        {
            // Signed in: demo mode's drawer hides add-plant (Gone), which cannot be touched.
            var output = P005_App.DemoHost.RunIn(P005_App.SignedIn.Copy(), "click btn_add_plant", "click btnLandingAddDevice", "click lytProductOnline",
                "type txtSerialNumber A1B2C3D4E5F6", "click BtnPlantSerialAddDevice",
                "map 41.89 12.49 IT Via Roma 1", "type txtPlantName Casa", "click btnNext", "views");

            var registration = output.Substring(output.LastIndexOf("== WifiConfigWizardActivity"));
            Assert.Contains("cameraPreparationLayout LinearLayout\n", registration.Replace("\r", ""));
            Assert.Contains("cameraPreparationFailLayout LinearLayout (Gone)", registration);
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
        private static string _Start(params string[] lines) => P005_App.DemoHost.Run(lines);
    }
}
