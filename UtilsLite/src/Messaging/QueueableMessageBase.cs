/*
 * Base for queueable messages that builds an identity from the timestamp, the sender and fields
 * chosen by the subclass. MessageQueue uses that Id to reject duplicates.
 */
using System;
using System.Text;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace UtilsLite.Messaging
{
   public abstract class QueueableMessageBase : IQueueableMessage, ICloneable
   {
      private readonly string m_sender;

      private readonly Lazy<string> m_id;

      protected readonly DateTime m_timestamp;

      public abstract object Clone();

      protected QueueableMessageBase(DateTime timestamp, string sender)
      {
         Check.That<PreCondition>()
            .WithId("200210095205")
            .IsNotNullOrEmpty(sender, trim: true);
         m_timestamp = timestamp;
         m_sender = sender.Trim();
         // Lazy defers _CreateId until Id is first read, so the abstract
         // _DoSerializeIdentityFields is not called from this constructor before a subclass has
         // set its fields.
         m_id = new Lazy<string>(_CreateId);
      }

      private string _CreateId()
      {
         var sb = new StringBuilder();
         sb.Append(DateTimeConverter.Default.ToInt64(m_timestamp));
         sb.Append("|");
         sb.Append(m_sender);
         string s = this._DoSerializeIdentityFields();
         // Example: if the converter gives 123 for the timestamp, sender "nodeA" with identity
         // fields "x=1" yields "123|nodeA|x=1", and blank fields yield "123|nodeA".
         if (!s.IsNullOrBlank(true))
         {
            sb.Append("|");
            sb.Append(s);
         }
         return sb.ToString();
      }

      protected abstract string _DoSerializeIdentityFields();
      public string Id
      {
         get
         {
            return m_id.Value;
         }
      }

      public DateTime Timestamp
      {
         get
         {
            return m_timestamp;
         }
      }

      public string Sender
      {
         get
         {
            return m_sender;
         }
      }
   }
}
