/*
 * Manufacturer, model and OS version of a mobile device, nested in GeofenceDTO_V2 and
 * MobileDeviceEventDTO under short keys.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class MobileDeviceInfoDTO
    {
        [DataMember(Name = "man")]
        public string Manufacturer { get; set; }

        [DataMember(Name = "model")]
        public string Model { get; set; }

        [DataMember(Name = "osVer")]
        public string OperatingSystemVersion { get; set; }
    }
}
