/*
 * Gas and electric energy amounts for one usage category; both are decimals and read 0 when
 * missing from the payload.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class EnergiesByUsageDTO
    {
        [DataMember]
        public eEnergyUsageDTO Usage { get; set; }

        [DataMember]
        public decimal Gas { get; set; }

        [DataMember]
        public decimal Electric { get; set; }
    }
}
