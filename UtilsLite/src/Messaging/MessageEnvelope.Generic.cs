/*
 * Wraps a typed message body for serialization and keeps the inherited Header in step with the
 * body's runtime type.
 */
using System.Runtime.Serialization;

namespace UtilsLite.Messaging
{
   [DataContract]
   public class MessageEnvelope<T> : MessageEnvelope, IMessageEnvelope, IMessageEnvelope<T>
      where T : MessageBase
   {
      private T m_body;

      public MessageEnvelope()
      {
      }

      public MessageEnvelope(T body)
      {
         Body = body;
      }

      [DataMember(Name = "body", Order = 2)]
      public T Body
      {
         get
         {
            return m_body;
         }
         set
         {
            m_body = value;
            // Header comes from the registry, so the body's concrete type must be registered
            // first; a null body clears the header.
            Header = value == null ? null : MessageTypeRegistry.HeaderForType(value.GetType());
         }
      }

      string IMessageEnvelope.Header
      {
         get { return Header; }
      }

      MessageBase IMessageEnvelope.Body
      {
         get { return m_body; }
      }
   }
}
