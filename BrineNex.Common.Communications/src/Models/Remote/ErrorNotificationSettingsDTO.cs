/*
 * Two switches choosing whether errors are notified by email and by push; both read false when
 * omitted.
 */
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class ErrorNotificationSettingsDTO
    {
        [DataMember]
        public bool NotifyErrorsByEmail { get; set; }

        [DataMember]
        public bool NotifyErrorsByPush { get; set; }
    }
}
