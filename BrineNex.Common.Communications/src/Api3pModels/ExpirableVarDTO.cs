/*
 * A faultable variable with an on/off flag, an optional decimal value and an optional expiration
 * stored as a long.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [DataContract]
    public class ExpirableVarDTO : FaultableVarDTO, IValueProvider
    {
        [DataMember(Name = "expiration")]
        public long? ExpiresOn { get; set; }

        [DataMember(Name = "enabled")]
        public bool Enabled { get; set; }

        [DataMember(Name = "value")]
        public decimal? Value { get; set; }

        /// <summary>
        /// This explicit interface form returns the nullable Value as is, so callers going through
        /// IValueProvider can get null here.
        /// </summary>
        decimal? IValueProvider.Value() => Value;
    }
}
