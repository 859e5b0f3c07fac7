/*
 * Reports CO2 savings as whole kilograms and as an equivalent distance in whole car kilometres.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class CO2ReportDTO
    {
        [DataMember]
        public int SavedAsKilograms { get; set; }

        [DataMember]
        public int SavedCarKilometers { get; set; }
    }
}
