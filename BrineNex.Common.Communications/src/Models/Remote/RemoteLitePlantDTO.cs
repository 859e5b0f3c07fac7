/*
 * Summary of a plant as seen remotely: measurement system, optional custom-log expiry, gateway id,
 * serial, firmware version, system and link type, name, location, UTC offset, a guest-control flag
 * and the MQTT API version. Short DataMember names set the wire keys; for example the property
 * Name is sent as "plantName".
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class RemoteLitePlantDTO
    {
        [DataMember(Name = "umSys")]
        public eMeasurementSystemDTO MeasurementSystem { get; set; }

        [DataMember(Name = "customLogExpiresOn")]
        public DateTime? CustomLogExpiresOn { get; set; }

        [DataMember(Name = "gwId")]
        public string GatewayId { get; set; }

        [DataMember(Name = "gwSerial")]
        public string GatewaySerial { get; set; }

        [DataMember(Name = "plantName")]
        public string Name { get; set; }

        [DataMember(Name = "location")]
        public LocationDTO Location { get; set; }

        [DataMember(Name = "gwSysType")]
        public eGwSystemTypeDTO SystemType { get; set; }

        /// <summary>
        /// UtcOffset is an int whose unit this contract does not fix; it reads 0 when absent.
        /// </summary>
        [DataMember(Name = "utcOffset")]
        public int UtcOffset { get; set; }

        [DataMember(Name = "gwLink")]
        public eGwLinkTypeDTO LinkType { get; set; }

        [DataMember(Name = "gwFwVer")]
        public string GatewayFwVersion { get; set; }

        [DataMember(Name = "controlledByGuest")]
        public bool TeleControlledByGuest { get; set; }

        [DataMember(Name = "mqttApiVersion")]
        public int MqttApiVersion { get; set; }
    }
}
