/*
 * Abstract variable base that adds an optional "error" flag to the inherited "readOnly" flag.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [DataContract]
    public abstract class FaultableVarDTO : VarDTO
    {
        [DataMember(Name = "error")]
        public bool? Error { get; set; }
    }
}
