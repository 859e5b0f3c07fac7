/*
 * Holds a zone's live values: a mode option, the room and desired temperatures, three
 * NumericVariableDTO setpoints, a DerogaDTO, an optional FireplaceUntil time, the pilot and
 * heat-request flags and the measurement system.
 */
using System;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class ZoneDataDTO
    {
        [DataMember]
        public OptionVariableDTO Mode { get; set; }

        [DataMember]
        public decimal RoomTemp { get; set; }

        [DataMember]
        public decimal DesiredRoomTemp { get; set; }

        [DataMember]
        public NumericVariableDTO VirtComfortTemp { get; set; }

        [DataMember]
        public NumericVariableDTO ComfortTemp { get; set; }

        [DataMember]
        public NumericVariableDTO EconomyTemp { get; set; }

        [DataMember]
        public DerogaDTO Deroga { get; set; }

        /// <summary>
        /// Nullable, so an absent time stays distinct from any date.
        /// </summary>
        [DataMember]
        public DateTime? FireplaceUntil { get; set; }

        [DataMember]
        public bool PilotOn { get; set; }

        [DataMember]
        public bool HeatRequest { get; set; }

        /// <summary>
        /// When absent it keeps the enum default 0, which is METRIC, not INVALID (-1).
        /// </summary>
        [DataMember]
        public eMeasurementSystemDTO MeasurementSystem { get; set; }
    }
}
