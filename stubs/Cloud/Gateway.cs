// Stand-in for the new gateway of the Wi-Fi set-up: a device, not the cloud, which stands beside the
// cloud's stand-in as the phone reaches it through the same proxy. Out of the box its access point is
// up (AccessPointSsid, at Address, the gateway address its DHCP gives the phone) and it answers its
// set-up pages there, at captiveportal.net or at Address: apconfig.xml, its identity (family, serial,
// MAC address, key) and the networks it sees, in the form the app's WiFiConfigParser reads;
// firstset.cgi takes the network (SSID) and password the app sends. Set with its key to a network it
// sees, it leaves its access point, joins that network and makes itself known to the cloud (the
// state's "firstActivations": its serial and MAC address), so an account may register it. Its own
// state lasts for the run (a new start finds it out of the box).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn
{
    public sealed class Gateway
    {
        public const string Serial = "F0AD4E215A03", MacAddress = "66:55:44:33:22:39", Key = "5A03C1E7";
        public const string AccessPointSsid = "Remote Gw Thermo 5A03", Address = "192.168.1.1";

        private string m_network;

        /// <summary>The networks it sees: name, security (as the app numbers eWiFiAuth) and signal.</summary>
        public List<(string Ssid, int Auth, int Rssi)> Networks { get; } = new List<(string, int, int)>();

        public bool AccessPointUp => m_network == null;

        internal void Register(Routes routes)
        {
            foreach (var host in new[] { "captiveportal.net", Address })
            {
                routes.Add("GET", host, "apconfig.xml", call => AccessPointUp ? new Answer(200, _Config().ToString(), "text/xml") : new Answer(502));
                routes.Add("GET", host, "firstset.cgi", call => AccessPointUp ? _Set(call) : new Answer(502));
            }
        }

        private XElement _Config()
        {
            XElement Param(string id, params object[] content) => new XElement("param", new XAttribute("id", id), content);
            XElement Value(object value) => new XElement("value", value);
            return new XElement("apconfig",
                Param("FamilyName", Value("REM3")),
                Param("GTW_Serial", Value(Serial)),
                Param("GTW_MAC", Value(MacAddress)),
                Param("KEY", Value(Key)),
                Param("SSID", new XElement("options", Networks.Select(n => new XElement("option", new XAttribute("value", n.Ssid)))), Value(Networks.First().Ssid)),
                Param("Auth", Networks.Select(n => Value(n.Auth))),
                Param("Rssi", Networks.Select(n => Value(n.Rssi))),
                Param("Dhcp", new XElement("options", new XElement("option", new XAttribute("value", 1)), new XElement("option", new XAttribute("value", 0))), Value(1)));
        }

        private Answer _Set(Call call)
        {
            if (call.Query("KEY") == Key && Networks.Any(n => n.Ssid == call.Query("SSID")))
            {
                m_network = call.Query("SSID");
                var activations = (JArray)(call.State.Root["firstActivations"] ?? (call.State.Root["firstActivations"] = new JArray()));
                activations.Add(new JObject { ["Serial"] = Serial, ["MacAddress"] = MacAddress });
                call.State.Save();
            }
            return Answer.Page("<html><body>OK</body></html>");
        }
    }
}
