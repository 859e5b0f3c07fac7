// Stand-in for the cloud API that the app's communication proxies call; the cloud commands the plants'
// gateways and is not rebuilt here. It answers as an HTTP proxy on 127.0.0.1 (Listener), from its state
// (CloudState: seeded by the data file cloud.json, kept in a state file in the app's data folder),
// through the routes of its areas (Routes, Areas/). The same proxy reaches the new gateway of the
// Wi-Fi set-up (Gateway, a device's stand-in). The host starts it beside the app and points the
// phone's proxy setting at Port; Dispose stops it and takes its root certificate out of the trusted
// roots.
using System;

namespace Cloud.StandIn
{
    public sealed class CloudStandIn : IDisposable
    {
        private readonly Certificates m_certificates;
        private readonly Listener m_listener;
        private bool m_disposed;

        public CloudStandIn(string dataFile, string stateFile)
        {
            State = new CloudState(dataFile, stateFile);
            var routes = new Routes(State);
            Gateway.Register(routes);
            m_certificates = new Certificates();
            m_listener = new Listener(m_certificates, routes.Answer);
        }

        public CloudState State { get; }

        /// <summary>The new gateway of the Wi-Fi set-up.</summary>
        public Gateway Gateway { get; } = new Gateway();

        /// <summary>The port of the proxy on 127.0.0.1.</summary>
        public int Port => m_listener.Port;

        public void Dispose()
        {
            if (m_disposed) return;
            m_disposed = true;
            m_listener.Dispose();
            m_certificates.Dispose();
        }
    }
}
