/*
 * Carries two notification switches as data members; both read false when absent from the payload.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class SmartComfortPreferencesDTO
    {
        [DataMember]
        public bool NotifyOnPrediction { get; set; }

        [DataMember]
        public bool NotifyOnDerogaGeofencing { get; set; }
    }
}
