/*
 * One accessory described by name, maker, SSID, MAC address and model, plus its platform object.
 */
namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiExternalAccessory {

		string Name { get; }

		string Manufacturer { get; }

		string Ssid { get; }

		string MacAddress { get; }

		string Model { get; }

		object NativeObject { get; }
	}

}
