/*
 * Returns which app-rating type applies, with a CorrelationId string passed back alongside it.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    [DataContract]
    public class AppRatingStateResponseDTO
    {
        [DataMember]
        public eAppRatingTypeDTO AppRatingType { get; set; }

        [DataMember]
        public string CorrelationId { get; set; }
    }
}
