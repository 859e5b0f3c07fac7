/*
 * Describes how a virtual zone requests heat and how it regulates in heating and in cooling, plus
 * a flag under undef. Each enum keeps its 0 member, INVALID or NONE, when absent.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class VirtualZoneInfoDTO
    {
        [DataMember(Name = "heatReqMode")]
        public eVirtHeatRequestModeDTO HeatRequestMode { get; set; }

        [DataMember(Name = "thermoregModeHeat")]
        public eVirtThermoregModeHeatDTO ThermoregModeHeat { get; set; }

        [DataMember(Name = "thermoregModeCool")]
        public eVirtThermoregModeCoolDTO ThermoregModeCool { get; set; }

        [DataMember(Name = "undef")]
        public bool IsUndefined { get; set; }
    }
}
