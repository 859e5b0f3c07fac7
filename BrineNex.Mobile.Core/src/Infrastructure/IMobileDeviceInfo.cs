/*
 * Read-only device facts as strings: manufacturer, model, OS version and a device id.
 */
namespace BrineNex.Mobile.Core.Infrastructure {
	public interface IMobileDeviceInfo {
		string Manufacturer { get; }
		string Model { get; }
		string OperatingSystemVersion { get; }
		string MobileDeviceId { get; }
	}
}
