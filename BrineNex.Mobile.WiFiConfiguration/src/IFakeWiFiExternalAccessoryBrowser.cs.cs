/*
 * An accessory browser whose list of unconfigured accessories is set directly rather than found,
 * and can be cleared.
 */
using System.Collections.Generic;



namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IFakeWiFiExternalAccessoryBrowser : IWiFiExternalAccessoryBrowser {

		void SetUnconfiguredAccessories(IEnumerable<IWiFiExternalAccessory> accessories);

		void Clear();

	}

}
