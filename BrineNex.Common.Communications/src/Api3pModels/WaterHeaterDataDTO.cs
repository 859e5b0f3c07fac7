/*
 * Water-heater data tagged "WD". On/off, operation mode, manual-or-scheduled mode and heating
 * status are enums. Boost, eco and power mode are booleans. Desired, comfort, reduced and tank
 * temperatures are numeric.
 */
using BrineNex.Common.Communications.Api3pModels.Infrastructure;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    /// <summary>
    /// Unlike the other tagged DTOs, no property here carries KeyField. It appears as the single
    /// WaterHeater of a PlantDataDTO.
    /// </summary>
    [Disambiguate("WD")]
    [DataContract]
    public class WaterHeaterDataDTO : IFieldsHolder
    {
        [DataMember(Name = "on_off_mode")]
        public EnumVarDTO OnOff { get; set; }

        [IsReadOnly]
        [DataMember(Name = "desired_temperature")]
        public NumVarDTO DesiredTemp { get; set; }

        [DataMember(Name = "comfort_temperature")]
        public NumVarDTO ComfortTemp { get; set; }

        [DataMember(Name = "reduced_temperature")]
        public NumVarDTO ReducedTemp { get; set; }

        [IsReadOnly]
        [DataMember(Name = "current_tank_temperature")]
        public NumVarDTO MeasuredTankTemperature { get; set; }

        /// <summary>
        /// Serialized as "operation_mode", while OnOff above uses "on_off_mode".
        /// </summary>
        [DataMember(Name = "operation_mode")]
        public EnumVarDTO OperativeMode { get; set; }

        [IsReadOnly]
        [DataMember(Name = "heating_status")]
        public EnumVarDTO HeatingStatus { get; set; }

        [IsReadOnly]
        [DataMember(Name = "power_mode")]
        public BooleanVarDTO PowerMode { get; set; }

        /// <summary>
        /// An EnumVarDTO rather than a boolean, so the allowed choices come from its options list.
        /// </summary>
        [DataMember(Name = "manual_scheduled_mode")]
        public EnumVarDTO ManualOrScheduledMode { get; set; }

        [DataMember(Name = "boost_mode")]
        public BooleanVarDTO BoostMode { get; set; }

        [DataMember(Name = "eco_mode")]
        public BooleanVarDTO EcoMode { get; set; }
    }
}
