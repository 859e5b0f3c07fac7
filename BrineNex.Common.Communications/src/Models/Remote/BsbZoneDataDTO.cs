/*
 * State of one zone in a Bsb plant: its mode, heating and cooling set points as
 * NumericVariableDTO, further temperatures as plain decimals, activity and request flags, and a
 * holiday list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class BsbZoneDataDTO
    {
        [DataMember]
        public OptionVariableDTO Mode { get; set; }

        [DataMember]
        public NumericVariableDTO ChComfortTemp { get; set; }

        [DataMember]
        public NumericVariableDTO ChReducedTemp { get; set; }

        [DataMember]
        public NumericVariableDTO CoolComfortTemp { get; set; }

        [DataMember]
        public NumericVariableDTO CoolReducedTemp { get; set; }

        /// <summary>
        /// Protection, room and desired temperatures are plain decimals with no min, max or step,
        /// unlike the set points above.
        /// </summary>
        [DataMember]
        public decimal ChProtectionTemp { get; set; }

        [DataMember]
        public decimal CoolProtectionTemp { get; set; }

        [DataMember]
        public decimal RoomTemp { get; set; }

        [DataMember]
        public decimal DesiredRoomTemp { get; set; }

        [DataMember]
        public bool HasRoomSensor { get; set; }

        [DataMember]
        public bool IsHeatingActive { get; set; }

        [DataMember]
        public bool IsCoolingActive { get; set; }

        [DataMember]
        public bool HeatOrCoolRequest { get; set; }

        [DataMember]
        public bool RoomTempError { get; set; }

        [DataMember]
        public bool UseReducedOperationModeOnHoliday { get; set; }

        /// <summary>
        /// No constructor creates this list, so it stays null when the payload omits it; each
        /// BsbHolidayDTO carries its own Index.
        /// </summary>
        [DataMember]
        public List<BsbHolidayDTO> Holidays { get; set; }
    }
}
