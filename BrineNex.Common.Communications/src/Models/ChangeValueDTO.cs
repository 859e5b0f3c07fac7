using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models
{
    /// <summary>
    /// A change request: the value the client believed current and the value wanted.
    /// </summary>
    [DataContract]
    public class ChangeValueDTO<T>
    {
        [DataMember]
        public T OldValue { get; set; }

        [DataMember]
        public T NewValue { get; set; }

        public ChangeValueDTO<T> WithOldValue(T oldValue)
        {
            OldValue = oldValue;
            return this;
        }

        public ChangeValueDTO<T> WithNewValue(T newValue)
        {
            NewValue = newValue;
            return this;
        }
    }
}
