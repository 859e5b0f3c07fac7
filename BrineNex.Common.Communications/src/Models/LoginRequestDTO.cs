/*
 * Login request with user name, password, an Impersonate flag, app info and a NotTrack flag, sent
 * under short keys such as "usr" and "pwd"; the flags read false when omitted.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class LoginRequestDTO
    {
        [DataMember(Name = "usr")]
        public string UserName { get; set; }

        [DataMember(Name = "pwd")]
        public string Password { get; set; }

        [DataMember(Name = "imp")]
        public bool Impersonate { get; set; }

        [DataMember(Name = "appInfo")]
        public MobileAppInfoDTO AppInfo { get; set; }

        [DataMember(Name = "notTrack")]
        public bool NotTrack { get; set; }
    }
}
