/*
 * Carries a list of integers under the member name pilotZones; the list is null when that member
 * is missing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class SystemStateDTO
    {
        [DataMember(Name = "pilotZones")]
        public List<int> PilotZones { get; set; }
    }
}
