/*
 * Describes one run of the app-rating workflow by brand, mobile operating system and device
 * details; the version fields are free strings, so no format is enforced when they are
 * deserialized.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class AppRatingWorkflowRunDTO
    {
        [DataMember]
        public eBrandDTO Brand { get; set; }

        [DataMember]
        public eMobileOperatingSystemDTO OperatingSystem { get; set; }

        [DataMember]
        public string DeviceManufacturer { get; set; }

        [DataMember]
        public string DeviceModel { get; set; }

        [DataMember]
        public string OsVersion { get; set; }

        [DataMember]
        public string AppVersion { get; set; }
    }
}
