/*
 * Identifies a zone by number and name and carries its VirtualZoneInfoDTO plus room-sensor,
 * geofence and hidden flags under short member names.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class ZoneDTO
    {
        [DataMember(Name = "num")]
        public int Number { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Null when virtInfo is missing, so check it before use.
        /// </summary>
        [DataMember(Name = "virtInfo")]
        public VirtualZoneInfoDTO VirtualInfo { get; set; }

        [DataMember(Name = "roomSens")]
        public bool HasRoomSensor { get; set; }

        [DataMember(Name = "geofenceDeroga")]
        public bool GeofenceDerogaEnabled { get; set; }

        [DataMember(Name = "isHidden")]
        public bool IsHidden { get; set; }
    }
}
