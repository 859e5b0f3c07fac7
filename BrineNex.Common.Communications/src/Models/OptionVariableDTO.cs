/*
 * A choice variable: the current int Value and a list of AllowedOptions ints.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class OptionVariableDTO
    {
        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public IList<int> AllowedOptions { get; set; }
    }
}
