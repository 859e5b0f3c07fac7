/*
 * Non-generic envelope holding only the header, which lets a payload be read once just to learn
 * its type; Create wraps a non-null message.
 */
using System;
using System.Runtime.Serialization;

namespace UtilsLite.Messaging
{
   [DataContract]
   public class MessageEnvelope
   {
      [DataMember(Name = "header", Order = 1)]
      public string Header { get; set; }

      public static MessageEnvelope<T> Create<T>(T message)
         where T : MessageBase
      {
         if (message == null)
         {
            throw new ArgumentNullException("message");
         }
         return new MessageEnvelope<T>(message);
      }
   }
}
