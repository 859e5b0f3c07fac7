/*
 * Defines a queueable message that reports a communication error for one gateway, plus a subtype
 * for the 48-hour offline case. Each message carries a timestamp, a sender, a gateway id and an
 * error code.
 */
namespace BrineNex.Mobile.Core
{
	#region Using Directives

	using System;
	using UtilsLite;
	using UtilsLite.Messaging;
	using UtilsLite.Diagnostics;

	#endregion Using Directives

	public class GwCommunicationErrorEvent : QueueableMessageBase
	{
		public enum eError
		{
			ServerError			= 1,
			Offline				= 2,
			Offline48h			= 3,
			PreHeatingStoppedWorking = 4,
			PlantNotExists = 5,
		}

		protected readonly string m_gatewayId;
		protected readonly eError m_error;

		public GwCommunicationErrorEvent(DateTime timestamp, string sender, string gatewayId, eError error)
			: base(timestamp, sender)
		{
			//General
			Check.That<PreCondition>()
				.WithId("200209223228").IsNotNullOrEmpty(gatewayId)
				.WithId("200209223244").IsTrue(EnumUtils.IsValid<eError>(error));

			m_gatewayId = gatewayId;
			m_error = error;
		}

		public eError Error { get { return m_error; } }
		public string GatewayId { get { return m_gatewayId; } }

		/// <summary>
		/// The copy is built through the constructor, so the preconditions run again.
		/// </summary>
		public override object Clone()
		{
			return new GwCommunicationErrorEvent(m_timestamp, Sender, m_gatewayId, m_error);
		}

		/// <summary>
		/// The identity string is the gateway id alone; the error code and timestamp are not part
		/// of it.
		/// </summary>
		protected override string _DoSerializeIdentityFields()
		{
			return m_gatewayId;
		}
	}

	public class GwOffline48hErrorEvent : GwCommunicationErrorEvent
	{
		public GwOffline48hErrorEvent(DateTime timestamp, string sender, string gatewayId, eError error)
			: base(timestamp, sender, gatewayId, error)
		{ }

		/// <summary>
		/// Overridden so that a copy keeps the subclass type and not the base type.
		/// </summary>
		public override object Clone()
		{
			return new GwOffline48hErrorEvent(m_timestamp, Sender, m_gatewayId, m_error);
		}
	}
}
