using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.CloudMessages
{
    /// <summary>
    /// Carries a cloud message through the push channel: the JSON of its envelope, UTF-8, in
    /// Base64 (also the name of the push data key).
    /// </summary>
    [DataContract]
    public class MessageWrapper
    {
        [DataMember]
        public string Base64Message { get; set; }
    }
}
