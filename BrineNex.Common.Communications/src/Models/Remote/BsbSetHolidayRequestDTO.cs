using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    /// <summary>
    /// A holiday change of a BSB zone, with the zone's current mode and cooling state.
    /// </summary>
    [DataContract]
    public class BsbSetHolidayRequestDTO : ChangeValueDTO<BsbHolidayDTO>
    {
        [DataMember]
        public eBsbZoneModeDTO CurrentZoneMode { get; set; }

        [DataMember]
        public bool IsCoolingActive { get; set; }
    }
}
