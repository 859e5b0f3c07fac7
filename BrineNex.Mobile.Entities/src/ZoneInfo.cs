/*
 * Zone number and name held as an immutable tuple. The Name setter stores an override that takes
 * priority over the tuple's name, and setting it back to null restores the tuple's name. The
 * factory taking a Zone turns a null name into an empty one.
 */
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities {
	public class ZoneInfo : System.Tuple<int, string>, IZone {
		private ZoneInfo(int zoneNumber, string zoneName) : base(zoneNumber, zoneName) { }
		public static ZoneInfo NewInstance(Zone zone) {
			return new ZoneInfo(zone.ZoneNumber, zone.Name.EmptyIfNull());
		}
		public static ZoneInfo NewInstance(int zoneNumber, string zoneName) {
			return new ZoneInfo(zoneNumber, zoneName);
		}
		public int ZoneNumber { get { return Item1; } }
		private string name;
		public string Name {
			get { return name ?? Item2; }
			set { name = value; }
		}
	}
}
