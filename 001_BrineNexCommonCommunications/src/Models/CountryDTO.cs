using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class CountryDTO
    {
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "name")]
        public string DisplayName { get; set; }

        [DataMember(Name = "cityEnabled")]
        public bool EnteringCityEnabled { get; set; }

        [DataMember(Name = "addressEnabled")]
        public bool EnteringAddressEnabled { get; set; }
    }
}
