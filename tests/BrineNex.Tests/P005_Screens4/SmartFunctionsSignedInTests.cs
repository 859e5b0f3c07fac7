/*
 * Drives the app through a scripted run of screen commands and checks both what the screens
 * printed and what the run left in the plant data file. RunIn returns the text of the whole run.
 * Each "views" step leaves a screen dump in it, and LastScreen picks the last dump by activity
 * name. The first test then parses the JSON in the data folder to confirm that the switches
 * reached the plant. The second test starts from a copy of an already signed-in folder and checks
 * only the dialog that optimum start opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BrineNex.Common.Communications.CloudMessages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BrineNex.Tests.P005_Screens4
{
    /// <summary>
    /// Signed in with the account of the cloud stand-in's data file, whose plant "Mountain hut" supports
    /// pre-heating and smart scheduling: its smart functions switched through the cloud and read back.
    /// </summary>
    public class SmartFunctionsSignedInTests
    {
        /// <summary>
        /// Gateway id of the plant under test: it keys the geofence exit, the push body and the
        /// plant looked up in the data file at the end.
        /// </summary>
        private const string k_hut = "F0AD4E215A01";

        [Fact]
        public void Optimum_start_smart_scheduling_and_geofencing_switch_through_the_cloud_and_the_deroga_push_shows()
        {
            // The run writes into this folder, and the data file is read back from it once the run
            // ends.
            var data = P005_App.DemoHost.NewDataFolder();
            // The push is an envelope: Header holds the notification's full type name beside its
            // Body. The whole object is serialized to JSON, UTF-8 encoded and Base64'd into the
            // final "push" step, with an expiry eight hours after the timestamp.
            var deroga = new { Header = typeof(GeofenceDerogaNotification).FullName, Body = new GeofenceDerogaNotification
                { GatewayId = k_hut, UtcTimestamp = DateTime.UtcNow, DerogaExpiresOn = DateTime.UtcNow.AddHours(8), DerogaTemperature = 16.5m } };
            // Steps run in order: sign in, skip, then open the title entry with index 3 and the
            // smart functions. Next, switch optimum start on, switch smart scheduling on and off
            // with two-second waits, and switch geofencing on before the exit event and the push.
            // Each "views" step dumps the screen shown at that moment.
            var output = P005_App.DemoHost.RunIn(data, "click tvLogin", "type txtUsr anna.berg@example.org", "type txtPwd Winter2024!",
                "click btnLogin", "click button_skip", "click textview_title:3", "click lyt_item_smart_fun",
                "click lytOptimumStart", "click btnSwitch", "click dlg_button_done", "back",
                "click lytSmartScheduling", "click btnSwitch", "wait 2", "views", "click btnSwitch", "wait 2", "back",
                "click lytGeofencing", "click btnSwitch", "click dlg_button_done", "views", "geofence exit " + k_hut,
                "push " + Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(deroga))));

            // Smart scheduling on, then off; the overview reads back optimum start on (the zone now on its program).
            Assert.Contains("txtSwitch TextView \"geofencing_st_attiva\"", output.Substring(output.IndexOf("== SmartSchedulingActivity")));
            var overview = P005_App.DemoHost.LastScreen(output, "SmartFunctionsActivity");
            Assert.Contains("txtPreHeatingState TextView \"SmartFunction_Active\"", overview);
            Assert.Contains("txtSmartSchedulingState TextView \"SmartFunction_Off\"", overview);
            var geofencing = P005_App.DemoHost.LastScreen(output, "GeofencingSmartFunctionActivity");
            Assert.Contains("btnSwitch SwitchCompat \"\" [x]", geofencing);
            Assert.Contains("txtTab1Subtitle TextView \"devices_title 1\"", geofencing);
            Assert.DoesNotContain("[geofence] none watched", output);
            Assert.Contains("[notification] geofencingDerogaNotificationTitle | geofencingDerogaNotificationMessage", output);

            // Single throws unless exactly one plant in the file has this gateway id.
            var hut = JObject.Parse(File.ReadAllText(Path.Combine(data, "android-standin", "files", "cloud-standin.json")))["plants"]
                .Single(p => (string)p["lite"]["gwId"] == k_hut);
            // Each id's item value is read in the order listed and compared as one array. Single
            // also fails the test if an item id is missing or repeated.
            Assert.Equal(new[] { 3, 1, 0 }, new[] { "ZoneMode", "PreHeatingEnabled", "IsZonePilotOn" }
                .Select(id => (int)hut["items"].Single(i => (string)i["id"] == id)["value"]));
            Assert.True((bool)hut["features"]["zones"][0]["geofenceDeroga"]);
            Assert.Single(((JObject)hut["trackedDevices"]).Properties());
            Assert.True(((JArray)hut["geofenceEvents"]).Count >= 2); // switched on, then the exit
        }

        [Fact]
        public void Optimum_start_asks_before_it_turns_an_off_zone_on()
        {
            // Starting from a copy of the signed-in data skips the login. The plant is switched
            // off and confirmed before optimum start is turned on.
            var output = P005_App.DemoHost.RunIn(P005_App.SignedIn.Copy(), "click textview_title:3", "click ImgOff", "click btnOk", "wait 3",
                "click lyt_item_smart_fun", "click lytOptimumStart", "click btnSwitch", "views");

            // The dump of the dialog over OptimumStartActivity must carry this message key.
            Assert.Contains("dlg_message TextView \"alert_content_optimum_start_summer\"", P005_App.DemoHost.LastScreen(output, "dialog over OptimumStartActivity"));
        }
    }
}
