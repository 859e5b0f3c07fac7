/*
 * Maps the PlantPreferences table, one row per gateway, holding the last times at which certain
 * events or logs occurred and one Boolean flag.
 */
using System;
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("PlantPreferences")]
	public class PlantPreferenceRecord : DbRecordBase
	{
		[PrimaryKey]
		public string GatewayId							{ get; set; }

		/// <summary>
		/// Each Last… value is nullable, and null means no such time has been stored yet.
		/// </summary>
		public DateTime? LastPreHeating					{ get; set; }
		public Boolean VirtZoneNoTempHalfExpanded		{ get; set; }

		public DateTime? LastScheduledMaintenance		{ get; set; }
		public DateTime? LastPressurePrediction			{ get; set; }
		public DateTime? LastHasLowPressurePrediction	{ get; set; }

		public DateTime? LastHomeCustomLog				{ get; set; }
		public DateTime? LastSmartFuncCustomLog			{ get; set; }
		public DateTime? LastConsumptionCustomLog		{ get; set; }
	}
} // namespace
