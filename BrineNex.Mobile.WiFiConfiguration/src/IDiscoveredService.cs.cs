/*
 * One service found by browsing, with its address, domain, name and port.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IDiscoveredService {

	 	string Address { get; }

		string Domain { get; }

		string Name { get; }

		int Port { get; }

	}

}
