/*
 * Fans messages out to named mailboxes while dropping duplicates and stale entries. Each enqueue
 * first purges messages older than the retention window, then records the message by its Id to
 * reject repeats, then hands every current mailbox the result of CloneMe. A mailbox buffers
 * messages until a MessageReceived handler exists, then delivers and drains its buffer under a
 * lock, skipping anything that has aged past the window. The clock and the shared map factory come
 * from MessageQueueBase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;

namespace UtilsLite.Messaging
{
   public class MessageQueue<TMessage> : MessageQueueBase, IMessageQueue<TMessage>
      where TMessage : IQueueableMessage
   {
      private readonly TimeSpan m_keepMessageFor;

      /// <summary>
      /// Holds the messages already seen, keyed by Id, so that duplicates can be rejected.
      /// _PurgeOldMessages trims it, so an Id can be accepted again once it ages out.
      /// </summary>
      private readonly IConcurrentMap<string, TMessage> m_dict;
      private readonly IConcurrentMap<string, MailboxImpl> m_mailboxes;

      public MessageQueue(TimeSpan keepMessageFor)
      {
         Check.That<PreCondition>()
            .WithId("200209143233")
            .IsTrue(keepMessageFor > TimeSpan.Zero);
         m_keepMessageFor = keepMessageFor;
         m_mailboxes = MapFactory._.Create<string, MailboxImpl>();
         m_dict = MapFactory._.Create<string, TMessage>();
      }

      public bool TryEnqueue(TMessage msg)
      {
         Check.That<PreCondition>()
            .WithId("200209141709")
            .IsNotNull(msg);
         _PurgeOldMessages();
         string strId = msg.Id;
         // A repeated Id returns false and reaches no mailbox.
         if (m_dict.TryAdd(strId, msg) == false)
         {
            return false;
         }
         // Only mailboxes that exist now receive the message; a mailbox added later never sees it.
         foreach (var pair in m_mailboxes)
         {
            pair.Value.Enqueue(msg.CloneMe());
         }
         return true;
      }

      /// <summary>
      /// The caller is not awaited: the method returns at the first await, and the enqueue result
      /// after the delay is discarded.
      /// </summary>
      public async void TryEnqueueDelayed(TMessage msg, int delay)
      {
         Check.That<PreCondition>()
            .WithId("200225081206")
            .IsTrue(delay > 0);
         await System.Threading.Tasks.Task.Delay(delay);
         TryEnqueue(msg);
      }

      private void _PurgeOldMessages()
      {
         // Example: with a 10 s window and the clock at 12:00:30, anything stamped before 12:00:20
         // is removed from the Id map and from every mailbox.
         DateTime threshold = this.Clock._.UtcNow.Subtract(m_keepMessageFor);
         var oldIds = m_dict.Where(x => x.Value.Timestamp < threshold).Select(x => x.Key).ToArray();
         foreach (string strId in oldIds)
         {
            m_dict.TryRemove(strId);
         }
         foreach (var pair in m_mailboxes)
         {
            pair.Value._PurgeMessagesOlderThan(threshold);
         }
      }

      public IMessageQueue<TMessage> AddMailbox(string name)
      {
         Check.That<PreCondition>()
            .WithId("200209205618")
            .IsNotNullOrEmpty(name, trim: true);
         // result is false when the trimmed name is already taken.
         bool result = m_mailboxes.TryAdd(name.Trim(), new MailboxImpl(name, this));
         Check.That<Assertion>()
            .WithId("200212081126")
            .IsTrue(result, $"Another mailbox named \"{name}\" already exists");
         return this;
      }

      public Option<IMailbox<TMessage>> Mailbox(string name)
      {
         Check.That<PreCondition>()
            .WithId("200209210051")
            .IsNotNullOrEmpty(name, trim: true);
         var option = m_mailboxes.Get(name.Trim());
         if (option.IsDefined)
         {
            return Option<IMailbox<TMessage>>.Some(option.Value);
         }
         else
         {
            return Option<IMailbox<TMessage>>.None;
         }

      }

      public IEnumerable<IMailbox<TMessage>> Mailboxes
      {
         get
         {
            return m_mailboxes.Select(x => x.Value);
         }
      }

      public void Clear()
      {
         m_dict.Clear();
         foreach (var pair in m_mailboxes)
         {
            pair.Value.Clear();
         }
      }

      private class MailboxImpl : IMailbox<TMessage>
      {
         private readonly string m_name;
         private readonly MessageQueue<TMessage> m_owner;

         private readonly List<TMessage> m_queue = new List<TMessage>();
         private readonly TimeSpan m_keepMessageFor;

         private EventHandler<EventArgs<TMessage>> m_handler;

         public MailboxImpl(string name, MessageQueue<TMessage> owner)
         {
            m_name = name;
            m_owner = owner;
            m_keepMessageFor = owner.m_keepMessageFor;
         }

         public string Name { get { return m_name; } }

         /// <summary>
         /// Adding a handler immediately flushes the backlog to the handlers set so far, so
         /// messages buffered before anyone listened are still delivered unless they have aged out.
         /// </summary>
         public event EventHandler<EventArgs<TMessage>> MessageReceived
         {
            add
            {
               Check.That<PreCondition>()
                  .WithId("200209211639")
                  .IsNotNull(value);
               m_handler += value;
               var now = m_owner.Clock._.UtcNow;
               lock (m_queue)
               {
                  var handler = m_handler;
                  while (m_queue.Any())
                  {
                     TMessage msg = m_queue.First();
                     m_queue.RemoveAt(0);
                     // Expired messages are removed without delivery; for example, with a 10 s
                     // window a message 12 s old is dropped.
                     if (now.Subtract(msg.Timestamp) < m_keepMessageFor)
                     {
                        handler(this, new EventArgs<TMessage>(msg));
                     }
                  }
               }
            }
            remove
            {
               Check.That<PreCondition>()
                  .WithId("200209211648")
                  .IsNotNull(value);
               m_handler -= value;
            }
         }

         public int MessageCount
         {
            get
            {
               lock (m_queue)
               {
                  return m_queue.Count;
               }
            }
         }

         public IList<TMessage> Messages
         {
            get
            {
               lock (m_queue)
               {
                  // Returns a snapshot array, so callers can iterate over it without holding the
                  // lock.
                  return m_queue.ToArray();
               }
            }
         }

         public void Enqueue(TMessage msg)
         {
            // A mailbox never receives messages whose Sender equals its own Name, so a sender does
            // not hear itself.
            if (msg.Sender == this.Name)
            {
               return;
            }
            var handler = m_handler;
            lock (m_queue)
            {
               m_queue.Add(msg);
               // With no handler, the message waits in the buffer until a handler is added or a
               // purge removes it.
               if (handler == null)
               {
                  return;
               }
               var now = m_owner.Clock._.UtcNow;
               // Handlers run while the lock is held, so a slow handler blocks other enqueues to
               // this mailbox and reads of its count or messages.
               while (m_queue.Any())
               {
                  TMessage item = m_queue.First();
                  m_queue.RemoveAt(0);
                  if (now.Subtract(item.Timestamp) < m_keepMessageFor)
                  {
                     handler(this, new EventArgs<TMessage>(item));
                  }
               }
            }
         }

         /// <summary>
         /// The owning queue calls this on each enqueue, passing the same threshold it uses for its
         /// Id map.
         /// </summary>
         public void _PurgeMessagesOlderThan(DateTime dateTime)
         {
            lock (m_queue)
            {
               m_queue.RemoveWhere(x => x.Timestamp < dateTime);
            }
         }

         public void Clear()
         {
            lock (m_queue)
            {
               m_queue.Clear();
            }
         }
      }
   }
}
