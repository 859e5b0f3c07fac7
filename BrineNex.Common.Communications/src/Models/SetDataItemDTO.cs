/*
 * Adds a decimal PrevValue to the members inherited from DataItemDTO.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class SetDataItemDTO : DataItemDTO
    {
        [DataMember]
        public decimal PrevValue { get; set; }
    }
}
