/*
 * Holds the stored state of one zone of a gateway, keyed by gateway id and zone number. The
 * heating and cooling set points are numeric variables whose limits are linked to each other.
 * Setting GatewayId or ZoneNumber rebuilds Key at once, so Key follows the last assignment of
 * either. SetComfortTemp and SetReducedTemp pick the heating or cooling pair from an explicit
 * flag, or from IsCoolingActive when none is given, and then move the matching bound of the
 * partner value. Clone copies the plain values and calls Clone on the mode and on each variable.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Entities {
	public class BsbZoneData : IEntity, IValidatable, ICloneable {
		/// <summary>
		/// All five variables are created here, so the setters and Clone below can use them on a
		/// new instance without null checks.
		/// </summary>
		public BsbZoneData() {
			Mode = new OptionVariable<eBsbZoneMode>();
			ChComfortTemp = new NumericVariable();
			ChReducedTemp = new NumericVariable();
			CoolComfortTemp = new NumericVariable();
			CoolReducedTemp = new NumericVariable();
		}

		private void _UpdateKey() {
			Key = MakeKey(GatewayId, ZoneNumber);
		}
		public string Key { get; set; }
		/// <summary>
		/// Trims the id and treats null as empty, so null and an empty id give the same key; for
		/// example " GW1 " and zone 2 give "GW1|2".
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
				// Key is rebuilt on each set. If only one of the two values has been set so far,
				// the key uses the default of the other, an empty id or zone 0.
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

		public OptionVariable<eBsbZoneMode> Mode { get; set; }

		public bool IsHeatingActive { get; set; }
		public bool IsCoolingActive { get; set; }


		public bool HasRoomSensor { get; set; }

		public NumericVariable ChComfortTemp { get; set; }
		public NumericVariable ChReducedTemp { get; set; }


		public NumericVariable CoolComfortTemp { get; set; }
		public NumericVariable CoolReducedTemp { get; set; }

		public double RoomTemp { get; set; }

		public bool HeatOrCoolRequest { get; set; }

		public double ChProtectionTemp { get; set; }

		public double CoolProtectionTemp { get; set; }

		/// <summary>
		/// Depends only on Mode being Auto. It has no setter and is not copied by Clone, which gets
		/// the same result through the cloned Mode.
		/// </summary>
		public bool IsHolidayEnabled { get { return this.Mode.Value == eBsbZoneMode.Auto; } }

		public bool UseReducedOperationModeOnHoliday { get; set; }

		public double DesiredRoomTemp { get; set; }

		/// <summary>
		/// Falls back to CoolProtectionTemp when NumericVariableHelper reports the reduced cooling
		/// value as not defined.
		/// </summary>
		public double CoolReducedOrProtectionTemp() {
			if (NumericVariableHelper.IsDefined(CoolReducedTemp)) {
				return CoolReducedTemp.Value;
			} else {
				return CoolProtectionTemp;
			}
		}

		public bool RoomTempError { get; set; }

		[SuppressMessage("ReSharper", "ExplicitCallerInfoArgument")]
		object SQLite.Repos.IEntity.PrimaryKey { get { return Key; } }
		public DateTime LastUpdate { get; set; }
		public void Validate() {
			// A null or empty gateway id fails the check, and so does a zone number outside 1 to
			// 3.
			Check.That<Invariant>().WithId("161027150516").IsNotNullOrEmpty(GatewayId)
				.WithId("161027150521").IsTrue(ZoneNumber >= 1 && ZoneNumber <= 3);
		}
		public BsbZoneData Clone() {
			// Key is assigned after GatewayId and ZoneNumber, whose setters have already rebuilt
			// it, so the source's Key value is the one the copy keeps.
			return new BsbZoneData {
				GatewayId = GatewayId,
				ZoneNumber = ZoneNumber,
				Key = Key,
				LastUpdate = LastUpdate,
				Mode = Mode.Clone(),
				IsHeatingActive = IsHeatingActive,
				IsCoolingActive = IsCoolingActive,
				HasRoomSensor = HasRoomSensor,
				ChComfortTemp = ChComfortTemp.Clone(),
				ChReducedTemp = ChReducedTemp.Clone(),
				CoolComfortTemp = CoolComfortTemp.Clone(),
				CoolReducedTemp = CoolReducedTemp.Clone(),
				RoomTemp = RoomTemp,
				HeatOrCoolRequest = HeatOrCoolRequest,
				ChProtectionTemp = ChProtectionTemp,
				CoolProtectionTemp = CoolProtectionTemp,
				UseReducedOperationModeOnHoliday = UseReducedOperationModeOnHoliday,
				DesiredRoomTemp = DesiredRoomTemp,
				RoomTempError = RoomTempError,
			};
		}
		object ICloneable.Clone() {
			return Clone();
		}
		public void SetComfortTemp(double newValue, bool? setCoolingTemp = null) {
			// With setCoolingTemp null, IsCoolingActive decides. For example, with cooling active
			// and 24 given, CoolComfortTemp becomes 24, and CoolReducedTemp.Min also becomes 24 if
			// that value is defined.
			if (setCoolingTemp??IsCoolingActive) {
				CoolComfortTemp.Value = newValue;
				if (CoolReducedTemp.IsDefined()) {
					CoolReducedTemp.Min = newValue;
				}
			}
			else {
				ChComfortTemp.Value = newValue;
				// The heating comfort value becomes the upper bound of the heating reduced value.
				ChReducedTemp.Max = newValue;
			}
		}
		public void SetReducedTemp(double newValue, bool? setCoolingTemp = null) {
			if (setCoolingTemp ?? IsCoolingActive) {
				CoolReducedTemp.Value = newValue;
				// The reduced cooling value becomes the upper bound of the cooling comfort value,
				// the counterpart of the Min set in SetComfortTemp.
				CoolComfortTemp.Max = newValue;
			} else {
				ChReducedTemp.Value = newValue;
				// The reduced heating value becomes the lower bound of the heating comfort value.
				ChComfortTemp.Min = newValue;
			}
		}
	}
}
