/*
 * One choice of an EnumVarDTO: the integer that EnumVarDTO.Value holds when this choice is
 * selected, plus its text.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Api3pModels
{
    [DataContract]
    public class EnumVarOptionDTO
    {
        [DataMember(Name = "value")]
        public int Value { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }
    }
}
