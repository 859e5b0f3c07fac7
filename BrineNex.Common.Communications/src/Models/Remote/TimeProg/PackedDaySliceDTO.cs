/*
 * One slice of a day: a starting minute under from and a temperature id under temp.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote.TimeProg
{
    [DataContract]
    public class PackedDaySliceDTO
    {
        [DataMember(Name = "from")]
        public int FromMinute { get; set; }

        [DataMember(Name = "temp")]
        public int TemperatureId { get; set; }
    }
}
