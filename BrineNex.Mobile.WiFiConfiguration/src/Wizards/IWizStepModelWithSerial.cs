/*
 * A step model that carries an observable gateway serial string.
 */
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards {

	public interface IWizStepModelWithSerial {

		ObservablePropertyEx<string> GatewaySerial { get; }

	}

}
