using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    /// <summary>
    /// A run of the in-app rating question: the device, whether the user liked the app and the
    /// review text.
    /// </summary>
    [DataContract]
    public class SoftGatingWorkflowRunDTO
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

        [DataMember]
        public string SystemLanguage { get; set; }

        [DataMember]
        public string CorrelationId { get; set; }

        [DataMember]
        public bool IsLiked { get; set; }

        [DataMember]
        public string Review { get; set; }
    }
}
