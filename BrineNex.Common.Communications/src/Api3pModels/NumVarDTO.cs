/*
 * A faultable numeric variable with a non-nullable value, optional min, max and step, a unit
 * string, and a fluent setter for the unit.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [DataContract]    
    public class NumVarDTO : FaultableVarDTO, IValueProvider
    {
        [DataMember(Name = "value")]
        public decimal Value { get; set; }

        [DataMember(Name = "min")]
        public decimal? Min { get; set; }

        [DataMember(Name = "max")]
        public decimal? Max { get; set; }

        [DataMember(Name = "step")]
        public decimal? Step { get; set; }

        [DataMember(Name = "unit")]
        public string Unit { get; set; }

        /// <summary>
        /// Wraps the non-nullable Value, so this interface call never yields null, unlike the one
        /// on ExpirableVarDTO.
        /// </summary>
        decimal? IValueProvider.Value() => Value;
    }

    public static class NumVarDTOHelper
    {
        /// <summary>
        /// Sets Unit and returns the same instance so calls can be chained. A null self passes
        /// through as null instead of throwing.
        /// </summary>
        public static NumVarDTO WithUnit(this NumVarDTO self, string unit)
        {
            if (self == null)
            {
                return null;
            }

            self.Unit = unit;
            return self;
        }
    }
}
