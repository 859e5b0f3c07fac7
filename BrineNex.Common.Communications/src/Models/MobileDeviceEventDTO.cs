/*
 * Reports one event from a mobile device with its arguments as a string, app id and version,
 * operating system, nested device info and user name. MobileDeviceId travels under "uniqueId" and
 * MobileOperatingSystem under "os", so payload keys differ from property names.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class MobileDeviceEventDTO
    {
        [DataMember(Name = "uniqueId")]
        public string MobileDeviceId { get; set; }

        [DataMember(Name = "event")]
        public eMobileDeviceEventDTO Event { get; set; }

        [DataMember(Name = "args")]
        public string EventArgs { get; set; }

        [DataMember(Name = "appId")]
        public string AppId { get; set; }

        [DataMember(Name = "appVersion")]
        public string AppVersion { get; set; }

        [DataMember(Name = "os")]
        public eMobileOperatingSystemDTO MobileOperatingSystem { get; set; }

        [DataMember(Name = "deviceInfo")]
        public MobileDeviceInfoDTO MobileDeviceInfo { get; set; }

        [DataMember(Name = "userName")]
        public string UserName { get; set; }
    }
}
