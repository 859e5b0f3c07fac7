/*
 * Stores per-gateway preferences keyed by GatewayId, mostly timestamps of when something was last
 * done. The three disclaimer properties compare a stored timestamp with the plant's
 * CustomLogExpiresOn, which is read from the injected database on every access, so they return
 * true only when a matching plant exists. Clone copies all ten stored properties. It does not copy
 * the injected database holder, which each new instance creates for itself.
 */
using System;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Entities {
	public class PlantPreference : IEntity, IValidatable, ICloneable {
		private readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
		public string GatewayId { get; set; }
		public void Validate() {
			Check.That<Invariant>().WithId("710201001008").IsNotNullOrEmpty(GatewayId);
		}
		object IEntity.PrimaryKey { get { return GatewayId; } }
		public DateTime LastUpdate { get; set; }

		public DateTime? LastPreHeating { get; set; }
		public bool VirtZoneNoTempHalfExpanded { get; set; }

		public DateTime? LastScheduledMaintenance { get; set; }
		public DateTime? LastPressurePrediction { get; set; }
		public DateTime? LastHasLowPressurePrediction { get; set; }
		
		public DateTime? LastHomeCustomLog { get; set; }
		public DateTime? LastSmartFuncCustomLog { get; set; }
		public DateTime? LastConsumptionCustomLog { get; set; }

		public bool ShowHomeCustomLogDisclamer {
			get { return _ShowCustomLogDisclamer(LastHomeCustomLog); }
		}
		
		public bool ShowSmartFuncCustomLogDisclamer {
			get { return _ShowCustomLogDisclamer(LastSmartFuncCustomLog); }
		}
		public bool ShowConsumptionCustomLogDisclamer {
			get { return _ShowCustomLogDisclamer(LastConsumptionCustomLog); }
		}
		/// <summary>
		/// Returns false when there is no plant or no expiry, and true when no timestamp has been
		/// recorded yet. Otherwise it returns true only when the stored timestamp differs from the
		/// current expiry, so saving the expiry into the matching Last...CustomLog property hides
		/// the disclaimer until the expiry changes.
		/// </summary>
		private bool _ShowCustomLogDisclamer(DateTime? lastCustomLog) {
			var plant = Database.@_.Plants.TryGet(GatewayId);
			if (plant == null) return false;
			var customLogExpiresOn = plant.CustomLogExpiresOn;
			if (customLogExpiresOn == null) return false;
			if (lastCustomLog == null) return true;
			return customLogExpiresOn != lastCustomLog;
		}

		public object Clone() {
			return new PlantPreference {
				GatewayId = GatewayId,
				LastUpdate = LastUpdate,
				LastHomeCustomLog = LastHomeCustomLog,
				LastConsumptionCustomLog = LastConsumptionCustomLog,
				LastSmartFuncCustomLog = LastSmartFuncCustomLog,
				LastPreHeating = LastPreHeating,
				VirtZoneNoTempHalfExpanded = VirtZoneNoTempHalfExpanded,
				LastScheduledMaintenance = LastScheduledMaintenance,
				LastPressurePrediction = LastPressurePrediction,
				LastHasLowPressurePrediction = LastHasLowPressurePrediction,
			};
		}
	}
}
