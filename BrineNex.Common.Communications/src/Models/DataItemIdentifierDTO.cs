/*
 * Names one data item by id and zone; its zone key is "zn", not the "zone" key that DataItemDTO
 * uses, so the two shapes are not interchangeable on the wire.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class DataItemIdentifierDTO
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "zn")]
        public int Zone { get; set; }
    }
}
