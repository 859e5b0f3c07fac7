/*
 * One name and value pair of a predictive-maintenance report, with the value kept as text.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class PredictiveMaintenanceVariableDTO
    {
        [DataMember]
        public string VariableName { get; set; }

        [DataMember]
        public string StringValue { get; set; }
    }
}
