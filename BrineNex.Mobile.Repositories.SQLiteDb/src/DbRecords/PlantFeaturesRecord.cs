/*
 * Maps the PlantFeatures table, one row per gateway. It records as flags which features and system
 * kinds the plant reports, plus a weather provider and a few counts and configuration numbers.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("PlantFeatures")]
	public class PlantFeaturesRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	GatewayId	{ get; set; }

		public Boolean HasSolar { get; set; }
		public Boolean HasConventionalBoiler { get; set; }
		public Boolean HasCommercialBoiler { get; set; }		
		public Boolean IsHpSystem { get; set; }
		public Boolean IsHybridSystem { get; set; }
		public Boolean IsCascadeSystem { get; set; }
		public Boolean HasVirtualZones { get; set; }
		public Boolean HasVmc { get; set; }
		public Boolean HasExtendedTimeProg { get; set; }

		public Boolean HasBoiler { get; set; }
		public Boolean IsPilotSupported { get; set; }
		public Boolean IsVmcR2 { get; set; }
		public Boolean IsEvo2 { get; set; }
		public Boolean HasAutomaticThermoregulation { get; set; }
		public Boolean HasMetering { get; set; }
		/// <summary>
		/// WeatherProvider is an enum column, which sqlite-net keeps as its integer value unless
		/// the enum is marked StoreAsText.
		/// </summary>
		public eWeatherProvider WeatherProvider { get; set; }
		public Boolean HasFireplace { get; set; }
		/// <summary>
		/// These flags are nullable Booleans, so null records that no value is known, which differs
		/// from false. Code that reads them must handle all three states.
		/// </summary>
		public Boolean? IsDhwHidden { get; set; }
		public Boolean? IsDhwBoilerPresent { get; set; }
		public Boolean? IsDhwModeChangeable { get; set; }
		public Boolean? IsDhwProgSupported { get; set; }
		public Boolean? IsHvInputOff { get; set; }
		public Boolean? HasSlp { get; set; }
		public Boolean? BmsActive { get; set; }
		public Boolean HasEm20 { get; set; }
		public Boolean HasTwoCoolingTemp { get; set; }
		public Boolean IsHpCascadeSystem { get; set; }
		/// <summary>
		/// HpCascadeConfig is nullable and may be absent, whereas CoolingSetpointCount is a plain
		/// Int32 and reads back as 0 when it was never assigned before insert.
		/// </summary>
		public Int32? HpCascadeConfig { get; set; }
		public Boolean BufferTimeProgAvailable { get; set; }
		public Int32 CoolingSetpointCount { get; set; }
		public Boolean HasDistinctHeatCoolSetpoints { get; set; }
		public Boolean HasZoneNames { get; set; }
		public Boolean PreHeatingSupported { get; set; }
		public Boolean ZigbeeActive { get; set; }
	} // class
} // namespace
