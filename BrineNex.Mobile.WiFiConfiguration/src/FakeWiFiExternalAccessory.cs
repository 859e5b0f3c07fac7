/*
 * Presents one external accessory whose name and SSID come from the wizard context it was built
 * with. Its manufacturer, MAC address, model and native object are fixed values.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.WiFiConfiguration.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration
{
	//***********************************************************************
	public class FakeWiFiExternalAccessory : IWiFiExternalAccessory
	{
		//-------------------------------------------------------------------
		public FakeWiFiExternalAccessory(UtilsLite.Wizards.WizardContext context)
		{
			// The context is required because Name and Ssid query it on every read rather than
			// caching a value.
			Check.That<PreCondition>()
				.WithId("170504221056").IsNotNull(context);
			m_context = context;
		}
	
		//-------------------------------------------------------------------
		public string Name
		{
			get { return m_context.RemoteGwThermoExternalAccessoryIdentifier(); }
		}

		//-------------------------------------------------------------------
		public string Manufacturer
		{
			get { return "Syvono";	}
		}

		//-------------------------------------------------------------------
		public string Ssid
		{
			get { return m_context.RemoteGwThermoAccessPointSsid(); }
		}

		//-------------------------------------------------------------------
		public string MacAddress
		{
			get { return "665544332239"; }
		}

		//-------------------------------------------------------------------
		public string Model
		{
			get { return "Rem3"; }
		}

		//-------------------------------------------------------------------
		public object NativeObject
		{
			// Returns Null.Instance rather than null or a platform object.
			get { return Null.Instance; }
		}

		//-------------------------------------------------------------------
		private readonly UtilsLite.Wizards.WizardContext m_context;
	}
}
