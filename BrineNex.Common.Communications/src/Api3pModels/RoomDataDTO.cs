/*
 * Per-room data keyed by an int Id. Measured and desired temperatures and the heating request are
 * marked read-only. Comfort, reduced and override values, heating mode and fireplace carry no such
 * mark.
 */
using BrineNex.Common.Communications.Api3pModels.Infrastructure;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [Disambiguate("RD")]
    [DataContract]
    public class RoomDataDTO : IFieldsHolder
    {
        [KeyField]
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [IsReadOnly]
        [DataMember(Name = "current_temperature")]
        public NumVarDTO MeasuredTemp { get; set; }

        [IsReadOnly]
        [DataMember(Name = "desired_temperature")]
        public NumVarDTO DesiredTemp { get; set; }

        /// <summary>
        /// FixedStep gives the Galevo system a 0.1 step for this value and for the reduced and
        /// override values. No other system type gets a step here.
        /// </summary>
        [DataMember(Name = "comfort_temperature")]
        [FixedStep(0.1, FixedStepAttribute.eSystemType.Galevo)]
        public NumVarDTO ComfortTemp { get; set; }

        [DataMember(Name = "reduced_temperature")]
        [FixedStep(0.1, FixedStepAttribute.eSystemType.Galevo)]
        public NumVarDTO ReducedTemp { get; set; }

        [DataMember(Name = "heating_mode")]
        public EnumVarDTO HeatingMode { get; set; }

        /// <summary>
        /// An expirable value, so an override has its own enabled flag, optional value and
        /// expiration.
        /// </summary>
        [DataMember(Name = "override")]
        [FixedStep(0.1, FixedStepAttribute.eSystemType.Galevo)]
        public ExpirableVarDTO Override { get; set; }

        [IsReadOnly]
        [DataMember(Name = "heating_request")]
        public BooleanVarDTO HeatingRequest { get; set; }

        [DataMember(Name = "fireplace")]
        public ExpirableVarDTO Fireplace { get; set; }
    }
}
