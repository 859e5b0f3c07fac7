/*
 * A queueable message carrying a blocking error for one gateway, with its error code and
 * description. When it came from a push notification, it also holds that notification and a flag
 * marking it as just received. Clone keeps whichever form the event was built from.
 */
using System;
using BrineNex.Common.Communications.CloudMessages;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Messaging;

namespace BrineNex.Mobile.Core
{
    public class BlockingErrorEvent : QueueableMessageBase
    {
        private readonly string m_gatewayId;
        private readonly string m_errorCode;
        private readonly string m_errorDescription;
        private readonly bool m_pushNotificationJustReceived;
        private readonly BlockingErrorNotification m_notification;

        public BlockingErrorEvent(string gatewayId, string errorCode, string errorDescription, DateTime timestamp,
            string sender)
            : base(timestamp, sender)
        {
            m_gatewayId = gatewayId;
            m_errorCode = errorCode;
            m_errorDescription = errorDescription;
        }

        /// <summary>
        /// Built from a push notification, the event copies the notification's fields and sets
        /// PushNotificationJustReceived to true; the other constructor leaves the flag false and
        /// the notification null.
        /// </summary>
        public BlockingErrorEvent(BlockingErrorNotification notification, DateTime timestamp, string sender)
            : base(timestamp, sender)
        {
            Check.That<PreCondition>().WithId("200225152705").IsNotNull(notification);

            m_gatewayId = notification.GatewayId;
            m_errorCode = notification.FaultCode;
            m_errorDescription = notification.ErrorDescription;
            m_pushNotificationJustReceived = true;
            m_notification = notification;
        }

        public string GatewayId
        {
            get { return m_gatewayId; }
        }

        public string ErrorCode
        {
            get { return m_errorCode; }
        }

        public string ErrorDescription
        {
            get { return m_errorDescription; }
        }

        public bool PushNotificationJustReceived
        {
            get { return m_pushNotificationJustReceived; }
        }

        public BlockingErrorNotification PushNotification
        {
            // Hands out a copy so callers cannot alter the stored notification.
            get { return m_notification.CloneMe(); }
        }

        public override object Clone()
        {
            if (m_notification != null)
            {
                return new BlockingErrorEvent(m_notification.CloneMe(), Timestamp, Sender);
            }

            return new BlockingErrorEvent(m_gatewayId, m_errorCode, m_errorDescription, Timestamp, Sender);
        }

        /// <summary>
        /// Only the gateway id forms the identity, so two events for the same gateway have the same
        /// identity whatever their error code.
        /// </summary>
        protected override string _DoSerializeIdentityFields()
        {
            return m_gatewayId;
        }
    }
}
