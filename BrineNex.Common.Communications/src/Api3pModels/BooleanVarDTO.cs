/*
 * A faultable variable carrying one true/false value under the "value" key.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [DataContract]

    public class BooleanVarDTO : FaultableVarDTO
    {
        [DataMember(Name = "value")]
        public bool Value { get; set; }
    }
}
