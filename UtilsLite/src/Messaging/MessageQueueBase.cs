/*
 * Gives each queue its own injectable clock and gives all queues one static map factory, which
 * must be set before any queue is constructed.
 */
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;

namespace UtilsLite.Messaging
{
   public abstract class MessageQueueBase
   {
      public const string AnyMailbox = "_";

      public readonly Injectable<IClock> Clock = new Injectable<IClock>();

      public static readonly SettableOnce<IConcurrentMapFactory> MapFactory = new SettableOnce<IConcurrentMapFactory>();

      protected MessageQueueBase()
      {
      }
   }
}
