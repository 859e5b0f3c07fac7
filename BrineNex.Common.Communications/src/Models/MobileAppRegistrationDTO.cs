/*
 * Registers a mobile app install with its app id and version, device unique id, operating system,
 * cloud registration id and system language, all under short keys.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class MobileAppRegistrationDTO
    {
        [DataMember(Name = "appId")]
        public string AppId { get; set; }

        [DataMember(Name = "ver")]
        public string AppVersion { get; set; }

        [DataMember(Name = "udid")]
        public string DeviceUniqueId { get; set; }

        [DataMember(Name = "os")]
        public eMobileOperatingSystemDTO OperatingSystem { get; set; }

        [DataMember(Name = "regId")]
        public string CloudRegistrationId { get; set; }

        [DataMember(Name = "lang")]
        public string SystemLanguage { get; set; }

        /// <summary>
        /// Nullable, so an absent "devApns" key stays null and can be told apart from an explicit
        /// false.
        /// </summary>
        [DataMember(Name = "devApns")]
        public bool? UseDevelopmentApns { get; set; }
    }
}
