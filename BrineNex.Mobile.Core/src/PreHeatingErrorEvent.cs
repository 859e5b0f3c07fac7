/*
 * Gateway communication error event for pre-heating; Clone is overridden so copies keep this
 * subtype.
 */
using System;

namespace BrineNex.Mobile.Core {
	
	public class PreHeatingErrorEvent : GwCommunicationErrorEvent {
		
		public PreHeatingErrorEvent(DateTime timestamp, string sender, string gatewayId, eError error): 
			base(timestamp, sender, gatewayId, error) {
		}
	
		
		public override object Clone() {
		    return new PreHeatingErrorEvent(m_timestamp, Sender, m_gatewayId, m_error);
		}
		
	}
}
