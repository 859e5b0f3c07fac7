/*
 * Outcome flags for the steps of a mobile gateway setup: MAC retrieval, access point found and
 * joined, and gateway registration, plus the downloaded WiFi configuration as a string.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class MobileDebugPropertiesDTO
    {
        [DataMember]
        public bool GatewayMacRetrieved { get; set; }

        [DataMember]
        public bool AccessPointFound { get; set; }

        [DataMember]
        public bool ConnectionToAccessPointSucceeded { get; set; }

        [DataMember]
        public string DownloadedWiFiConfig { get; set; }

        [DataMember]
        public bool GatewayRegistrationSucceeded { get; set; }
    }
}
