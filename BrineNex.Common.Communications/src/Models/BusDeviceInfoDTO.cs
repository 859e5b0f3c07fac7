/*
 * Identifies one device on a bus by zone and instance number plus name, code and serial strings;
 * missing ints deserialize as 0.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class BusDeviceInfoDTO
    {
        [DataMember]
        public int Zone { get; set; }

        [DataMember]
        public int InstanceNo { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Code { get; set; }

        [DataMember]
        public string Serial { get; set; }
    }
}
