/*
 * Turns serialized text into a message in two passes. It first reads the text as a bare envelope
 * to get its header, then the registry maps that header to a type, and it reads the text again as
 * the matching typed envelope and returns that envelope's body.
 */
using System;

namespace UtilsLite.Messaging
{
   public class MessageParser : IMessageParser
   {
      public MessageBase TryParse(string data, Func<string, Type, object> jsonDeserializer)
      {
         if (jsonDeserializer == null)
         {
            throw new ArgumentNullException("jsonDeserializer");
         }

         if (string.IsNullOrEmpty(data))
         {
            return null;
         }
         try
         {
            MessageEnvelope msgEnvelope = (MessageEnvelope)jsonDeserializer(data, typeof(MessageEnvelope));
            if (msgEnvelope == null)
            {
               return null;
            }
            Type msgType = MessageTypeRegistry.TypeForHeader(msgEnvelope.Header);
            if (msgType == null)
            {
               return null;
            }
            Type finalType = typeof(MessageEnvelope<>).MakeGenericType(msgType);
            IMessageEnvelope finalObj = (IMessageEnvelope)jsonDeserializer(data, finalType);
            if (finalObj == null)
            {
               return null;
            }
            return finalObj.Body;
         }
         catch
         {
            return null;
         }
      }
   }
}
