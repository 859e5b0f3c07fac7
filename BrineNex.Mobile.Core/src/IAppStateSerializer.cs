/*
 * Two-way contract that turns read-only app state into a string and a string back into read-only
 * state.
 */
namespace BrineNex.Mobile.Core {
	public interface IAppStateSerializer {
		string Serialize(IReadOnlyAppState appState);
		IReadOnlyAppState Deserialize(string data);
	}
}
