/*
 * Root of the variable hierarchy, carrying an optional flag serialized as camelCase "readOnly".
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{

    [DataContract]
    public abstract class VarDTO
    {
        [DataMember(Name = "readOnly")]
        public bool? ReadOnly { get; set; }
    }
}
