/*
 * Plant-level state for a Bsb gateway: Dhw mode and set points as variable objects, storage and
 * outside temperatures with probe and error flags, and per-zone data keyed by int.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class BsbPlantDataDTO
    {
        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public OptionVariableDTO DhwMode { get; set; }

        [DataMember]
        public NumericVariableDTO DhwComfortTemp { get; set; }

        [DataMember]
        public NumericVariableDTO DhwReducedTemp { get; set; }

        /// <summary>
        /// These temperatures are plain decimals that read 0 when absent, so a 0 cannot by itself
        /// be told from a missing reading; the probe and error flags are carried separately.
        /// </summary>
        [DataMember]
        public decimal DhwStorageTemp { get; set; }

        [DataMember]
        public decimal OutsideTemp { get; set; }

        [DataMember]
        public bool HasDhwStorageProbe { get; set; }

        [DataMember]
        public bool HasOutsideTempProbe { get; set; }

        [DataMember]
        public bool DhwEnabled { get; set; }

        [DataMember]
        public bool IsDhwProgReadOnly { get; set; }

        [DataMember]
        public bool OutsideTempError { get; set; }

        [DataMember]
        public bool DhwStorageTempError { get; set; }

        [DataMember]
        public Dictionary<int, BsbZoneDataDTO> ZoneData { get; set; }
    }
}
