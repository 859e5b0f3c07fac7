/*
 * Null-tolerant type tests and casts for messages: As yields null and Is yields false, both for a
 * null message and for a message of another type.
 */
namespace UtilsLite.Messaging
{
   public static class MessageHelper
   {
      public static TMessage As<TMessage>(this MessageBase self)
         where TMessage : MessageBase
      {
         if (self == null)
         {
            return default(TMessage);
         }
         return self as TMessage;
      }

      public static bool Is<TMessage>(this MessageBase self)
         where TMessage : MessageBase
      {
         if (self == null)
         {
            return false;
         }
         return self is TMessage;
      }
   }
}
