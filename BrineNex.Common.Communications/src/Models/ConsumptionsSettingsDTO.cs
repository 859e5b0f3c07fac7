/*
 * Settings for consumption figures: currency, gas type and energy unit as enums, plus gas and
 * electricity costs that stay null until a cost is given.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class ConsumptionsSettingsDTO
    {
        [DataMember]
        public eCurrencyDTO Currency { get; set; }

        [DataMember]
        public eGasTypeDTO GasType { get; set; }

        [DataMember]
        public eGasEnergyUnitDTO GasEnergyUnit { get; set; }

        [DataMember]
        public double? GasCost { get; set; }

        [DataMember]
        public double? ElectricityCost { get; set; }
    }
}
