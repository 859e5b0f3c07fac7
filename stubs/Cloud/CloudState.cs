// Stand-in for the cloud API (not rebuilt here): its state, Json.NET objects in the shapes the app's
// proxies read. It is seeded from the data file (cloud.json beside the stand-in) and kept in a state
// file in the app's data folder, so that a later start with the same folder finds what the app wrote
// (each start of the host is a new process); the data file is read again only when there is no state
// file yet.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Cloud.StandIn
{
    public sealed class CloudState
    {
        private readonly string m_stateFile;

        public CloudState(string dataFile, string stateFile)
        {
            m_stateFile = stateFile;
            Root = JObject.Parse(File.ReadAllText(File.Exists(stateFile) ? stateFile : dataFile));
        }

        public JObject Root { get; }

        /// <summary>The cloud's host, as the app's settings name it.</summary>
        public string Host => (string)Root["host"];

        /// <summary>The accounts: the account's own fields (AccountDTO), its password and the gateways of its plants.</summary>
        public JArray Accounts => (JArray)Root["accounts"];

        /// <summary>The plants, each keyed by its gateway id ("lite" holds RemoteLitePlantDTO).</summary>
        public JArray Plants => (JArray)Root["plants"];

        /// <summary>The tokens handed out at log in, each to the e-mail of its account.</summary>
        public JObject Tokens => (JObject)(Root["tokens"] ?? (Root["tokens"] = new JObject()));

        public JObject Account(string email) =>
            Accounts.OfType<JObject>().FirstOrDefault(a => string.Equals((string)a["Email"], email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public JObject Plant(string gatewayId) =>
            Plants.OfType<JObject>().FirstOrDefault(p => (string)p["lite"]["gwId"] == gatewayId);

        public bool Owns(JObject account, string gatewayId) =>
            account["plants"].Values<string>().Contains(gatewayId);

        /// <summary>
        /// Records a change made to the plant in its action history ("actions", ActionDTO: the kind as
        /// eActionKindDTO numbers it, the time, the zone, 0 for the plant's own), which the action calls
        /// read back; kind 0 (none) is not recorded.
        /// </summary>
        public void Record(JObject plant, int kind, int zone)
        {
            if (kind == 0) return;
            var actions = (JArray)(plant["actions"] ?? (plant["actions"] = new JArray()));
            actions.Add(new JObject { ["Kind"] = kind, ["UtcTimestamp"] = DateTime.UtcNow, ["Zone"] = zone });
        }

        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(m_stateFile));
            File.WriteAllText(m_stateFile + ".new", Root.ToString());
            File.Move(m_stateFile + ".new", m_stateFile, true);
        }
    }
}
