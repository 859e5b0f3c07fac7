/*
 * Browses the network for services: start a search by type and domain, await services with a
 * timeout or cancellation, read the discovered list, and stop browsing.
 */
using System;

using System.Collections.Generic;



using System.Threading;

using System.Threading.Tasks;

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IMulticastDnsServiceBrowser {

		void SearchForServices(string type, string domain);

		void Stop();

		Task AwaitForServices(TimeSpan timeout, CancellationToken token);

		IList<IDiscoveredService> DiscoveredServices();

	}

}
