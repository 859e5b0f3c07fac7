/*
 * A selectable place entry with a display name and a string id.
 */
namespace BrineNex.Mobile.WiFiConfiguration.Wizards {

	public interface IGeonameItem {

		string Name { get; }

		string Id { get; }

	}

}
