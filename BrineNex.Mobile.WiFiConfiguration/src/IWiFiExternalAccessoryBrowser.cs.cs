/*
 * Searches for accessories that still need Wi-Fi setup: start searching, await them with a timeout
 * or cancellation, read them, and stop searching. FinishConfiguringAccessory raises an accessory
 * paired with a boolean when its setup ends, and handlers can be detached all at once.
 */
using System;

using System.Collections.Generic;



using System.Threading;

using System.Threading.Tasks; 

using UtilsLite; 

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IWiFiExternalAccessoryBrowser  {

		void StartSearchingForUnconfiguredAccessories();

		IEnumerable<IWiFiExternalAccessory> UnconfiguredAccessories();

		void StopSearchingForUnconfiguredAccessories();

		Task AwaitForUnconfiguredAccessories(TimeSpan timeout, CancellationToken token);

		object NativeObject { get; }

		event EventHandler<EventArgs<Tuple<IWiFiExternalAccessory,bool>>> FinishConfiguringAccessory;

		void UnregisterAllEventHandlers();

		void ClearCache();
	}

}
