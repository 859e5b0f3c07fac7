/*
 * A service browser whose discovered services are set directly rather than found, and can be
 * cleared again.
 */
using System.Collections.Generic;



namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IFakeMulticastDnsServiceBrowser : IMulticastDnsServiceBrowser {

		void SetDiscoveredServices(IEnumerable<IDiscoveredService> services);

		void Clear();
	}

}
