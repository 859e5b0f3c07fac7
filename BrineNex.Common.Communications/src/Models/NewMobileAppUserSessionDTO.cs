/*
 * Opens a mobile app user session with user id and country, operating system and its version, app
 * id and version, device UUID and a time-zone offset in seconds, so a one-hour offset is 3600.
 * Each DataMember pins the wire key to the property name, so renaming a property keeps the payload
 * unchanged.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class NewMobileAppUserSessionDTO
    {
        [DataMember(Name = "TimeZoneOffsetAsSeconds")]
        public int TimeZoneOffsetAsSeconds { get; set; }

        [DataMember(Name = "UserId")]
        public string UserId { get; set; }

        [DataMember(Name = "UserCountry")]
        public string UserCountry { get; set; }

        [DataMember(Name = "MobileOperatingSystem")]
        public eMobileOperatingSystemDTO MobileOperatingSystem { get; set; }

        [DataMember(Name = "AppId")]
        public string AppId { get; set; }

        [DataMember(Name = "AppVersion")]
        public string AppVersion { get; set; }

        [DataMember(Name = "MobileOperatingSystemVersion")]
        public string MobileOperatingSystemVersion { get; set; }

        [DataMember(Name = "DeviceUuid")]
        public string DeviceUuid { get; set; }
    }
}
