/*
 * Treats both Manual and ManualNight as manual zone modes.
 */
namespace BrineNex.Mobile.Entities {
	public static class ZoneModeHelper {
		public static bool IsManual(this eZoneMode self) {
			return self == eZoneMode.Manual || self == eZoneMode.ManualNight;
		}
	}
}
