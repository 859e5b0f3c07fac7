/*
 * App identity nested in LoginRequestDTO as AppInfo: operating system, version and app id under
 * the keys "os", "appVer" and "appId".
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class MobileAppInfoDTO
    {
        [DataMember(Name = "os")]
        public eMobileOperatingSystemDTO OperatingSystem { get; set; }

        [DataMember(Name = "appVer")]
        public string AppVersion { get; set; }

        [DataMember(Name = "appId")]
        public string AppId { get; set; }
    }
}
