/*
 * Describes one discovered network service whose name, domain, address and port are fixed
 * constants, returned unchanged on every read.
 */
using UtilsLite;

namespace BrineNex.Mobile.WiFiConfiguration
{
	//***********************************************************************
	public class FakeDiscoveredService : IDiscoveredService
	{
		//-------------------------------------------------------------------
		public string Name
		{
			get { return "_ezconnect-prov._tcp"; }
		}

		//-------------------------------------------------------------------
		public string Domain
		{
			get { return "local"; }
		}

		//-------------------------------------------------------------------
		public string Address
		{
			get { return "192.168.1.100"; }
		}

		//-------------------------------------------------------------------
		public int Port
		{
			get { return 9988; }
		}
	}
}
