/*
 * Per-plant data keyed by Id and tagged "PD". It holds operating mode, holiday, outdoor and
 * hot-water temperatures, per-room data and one water-heater block, each built from the variable
 * DTO types.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using BrineNex.Common.Communications.Api3pModels.Infrastructure;

namespace BrineNex.Common.Communications.Api3pModels
{
    [Disambiguate("PD")]
    [ApiExplorerModelName("PlantData3p")]
    [DataContract]    
    public class PlantDataDTO : IFieldsHolder
    {
        [KeyField]
        [DataMember(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The C# name differs from the wire name "system_operation_mode"; serialization uses the
        /// DataMember name.
        /// </summary>
        [DataMember(Name = "system_operation_mode")]
        public EnumVarDTO OperatingMode { get; set; }

        [DataMember(Name = "holiday")]
        public ExpirableVarDTO Holiday { get; set; }

        [IsReadOnly]
        [DataMember(Name = "outdoor_temperature")]
        public NumVarDTO OutdoorTemp { get; set; }

        [DataMember(Name = "dhw_setpoint_temperature")]
        public NumVarDTO DhwSetTemp { get; set; }

        /// <summary>
        /// Serialized as "dhw_inlet_temperature" despite the property name.
        /// </summary>
        [IsReadOnly]
        [DataMember(Name = "dhw_inlet_temperature")]
        public NumVarDTO DhwStorageTemp { get; set; }

        /// <summary>
        /// Each RoomDataDTO in the list carries its own int Id key.
        /// </summary>
        [DataMember(Name = "rooms")]
        public List<RoomDataDTO> Rooms { get; set; }

        [DataMember(Name = "water_heater")]
        public WaterHeaterDataDTO WaterHeater { get; set; }
    }
}
