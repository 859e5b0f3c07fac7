/*
 * A predictive-maintenance report for one service at a UTC time, carrying a list of named
 * variables whose values are strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class PredictiveMaintenanceDTO
    {
        [DataMember]
        public string Service { get; set; }

        [DataMember]
        public DateTime UtcTimestamp { get; set; }

        [DataMember]
        public List<PredictiveMaintenanceVariableDTO> Variables { get; set; }
    }
}
