/*
 * Holds the stored state of one zone of a gateway, keyed by gateway id and zone number, with
 * temperature set points as numeric variables, a mode option and a Deroga. Key is rebuilt whenever
 * GatewayId or ZoneNumber is assigned. A static constructor uses reflection once per type load to
 * split the public writable properties into those marked NotEssential and the rest. Clone copies
 * the state, calling Clone on the mode, on each variable, and on Deroga when it is present.
 * Validate accepts zones 1 to 6.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Reflection;

namespace BrineNex.Mobile.Entities {
	public class ZoneData : IEntity, IValidatable, ICloneable {
		/// <summary>
		/// Filled once in the static constructor. The two filters test the same attribute lookup,
		/// one with Any and the other with IsEmpty.
		/// </summary>
		private static readonly IList<PropertyInfoWrapper> ms_notEssentials;
		private static readonly IList<PropertyInfoWrapper> ms_essentials;

		static ZoneData() {
			ms_notEssentials = ReflectionHelper.Properties(
				typeof(ZoneData),
				BindingFlags.Instance | BindingFlags.Public,
				prop => prop.CanWrite && prop.GetCustomAttributes(typeof(NotEssentialAttribute), true).Any()
				).ToArray();
			ms_essentials = ReflectionHelper.Properties(
				typeof(ZoneData),
				BindingFlags.Instance | BindingFlags.Public,
				prop => prop.CanWrite && prop.GetCustomAttributes(typeof(NotEssentialAttribute), true).IsEmpty()
				).ToArray();
		}

		public ZoneData() {
			Mode = new OptionVariable<eZoneMode>();
			VirtComfortTemp = new NumericVariable();
			ComfortTemp = new NumericVariable();
			EconomyTemp = new NumericVariable();
			Deroga = new Deroga();
		}
		private void _UpdateKey() {
			Key = MakeKey(GatewayId, ZoneNumber);
		}
		public string Key { get; set; }
		/// <summary>
		/// Uses the same format as BsbZoneData.MakeKey; for example id "GW1" and zone 4 give
		/// "GW1|4".
		/// </summary>
		public static string MakeKey(string gatewayId, int zoneNumber) {
			return (gatewayId ?? string.Empty).Trim() + "|" + zoneNumber;
		}
		private string m_gatewayId;
		public string GatewayId {
			get {
				return m_gatewayId;
			}
			set {
				m_gatewayId = value;
				_UpdateKey();
			}
		}

		private int m_zoneNumber;
		public int ZoneNumber {
			get {
				return m_zoneNumber;
			}
			set {
				m_zoneNumber = value;
				_UpdateKey();
			}
		}

		public OptionVariable<eZoneMode> Mode { get; set; }
		public double RoomTemp { get; set; }
		public double DesiredRoomTemp { get; set; }

		public NumericVariable VirtComfortTemp { get; set; }
		public NumericVariable ComfortTemp { get; set; }
		public NumericVariable EconomyTemp { get; set; }

		public Deroga Deroga { get; set; }

		public DateTime? FireplaceUntil { get; set; }

		/// <summary>
		/// True when the data was read from the BSD cache of the server rather than the plant.
		/// </summary>
		public bool FromBsd { get; set; }

		public bool PilotOn { get; set; }
		public bool HeatRequest { get; set; }

		/// <summary>
		/// True only in TimeProg mode with PilotOn set. Because it is derived, Clone does not copy
		/// it.
		/// </summary>
		public bool PilotActive { get { return PilotOn && Mode.Value == eZoneMode.TimeProg; } }

		public eMeasurementSystem MeasurementSystem { get; set; }
		
		[SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
		object IEntity.PrimaryKey { get { return Key; } }
		public DateTime LastUpdate { get; set; }
		public void Validate() {
			// Zones 1 to 6 pass, while a null or empty gateway id fails.
			Check.That<Invariant>().WithId("710201001015").IsNotNullOrEmpty(GatewayId)
				.WithId("710201001016").IsTrue(ZoneNumber >= 1 && ZoneNumber <= 6);
		}
		public ZoneData Clone() {
			// Deroga can be null after assignment, so it is cloned only when present, while the
			// mode and variables are cloned unconditionally. Key comes after GatewayId and
			// ZoneNumber, so it replaces the key their setters rebuilt.
			return new ZoneData {
				GatewayId = GatewayId,
				ZoneNumber = ZoneNumber,
				VirtComfortTemp = VirtComfortTemp.Clone(),
				ComfortTemp = ComfortTemp.Clone(),
				EconomyTemp = EconomyTemp.Clone(),
				Deroga = Deroga.IfNotNull(d => d.Clone()),
				FireplaceUntil = FireplaceUntil,
				DesiredRoomTemp = DesiredRoomTemp,
				RoomTemp = RoomTemp,
				Key = Key,
				Mode = Mode.Clone(),
				PilotOn = PilotOn,
				LastUpdate = LastUpdate,
				MeasurementSystem = MeasurementSystem,
				HeatRequest = HeatRequest,
				FromBsd = FromBsd,
			};
		}

		#region ICloneable implementation.
		object ICloneable.Clone() {
			return Clone();
		}

		#endregion
	}
}
