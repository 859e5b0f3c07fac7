using System.Runtime.Serialization;
using UtilsLite;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class CountryDTO : ICloneable
    {
        [DataMember(Name = "code")]
        public string Code { get; set; }

        [DataMember(Name = "name")]
        public string DisplayName { get; set; }

        [DataMember(Name = "cityEnabled")]
        public bool EnteringCityEnabled { get; set; }

        [DataMember(Name = "addressEnabled")]
        public bool EnteringAddressEnabled { get; set; }

        /// <summary>
        /// Every member is a value or a string, so a member-wise copy is a full copy.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
