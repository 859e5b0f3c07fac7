using System.Runtime.Serialization;
using UtilsLite.Messaging;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Base class of every message pushed by the cloud to the phone (push notifications); the
    /// header of its envelope is the full name of the concrete type.
    /// </summary>
    [DataContract]
    public abstract class CloudMessage : MessageBase
    {
    }
}
