/*
 * Maintenance status with optional planned and update dates. It is built from a
 * PlannedMaintenanceDto by casting the code and converting the Unix timestamps, and the
 * parameterless constructor reports Ok.
 */
using System;
using BrineNex.Mobile.Entities.Dtos;
using BrineNex.Mobile.Entities.Infrastructure;

namespace BrineNex.Mobile.Entities {
	public class PlannedMaintenance {
		public ePlannedMaintenance CurrentStatus { get; set; }
		public DateTime? PlannedDate { get; set; }
		public DateTime? UpdateDate { get; set; }

		public PlannedMaintenance() {
			CurrentStatus = ePlannedMaintenance.Ok;
		}

		public PlannedMaintenance(PlannedMaintenanceDto pmd) {
			CurrentStatus = (ePlannedMaintenance) pmd.Code;
			// A missing timestamp leaves its date null instead of converting a zero.
			if (pmd.PlannedOn.HasValue) PlannedDate = pmd.PlannedOn.Value.UnixTimestampToDateTime();
			if (pmd.UpdatedOn.HasValue) UpdateDate = pmd.UpdatedOn.Value.UnixTimestampToDateTime();
		}
		/// <summary>
		/// Each read returns a new instance whose status is Ok.
		/// </summary>
		public static PlannedMaintenance Empty {
			get { return new PlannedMaintenance(); }
		}
	}
}
