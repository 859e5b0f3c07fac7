/*
 * A faultable variable whose integer "value" picks one entry of the "options" list, where each
 * entry pairs an integer with display text.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [DataContract]
    public class EnumVarDTO : FaultableVarDTO
    {
        [DataMember(Name = "value")]
        public int Value { get; set; }

        [DataMember(Name = "options")]
        public List<EnumVarOptionDTO> Options { get; set; }
    }
}
