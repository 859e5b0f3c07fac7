using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	/// <summary>
	/// A db record for the VmcSynoptic entity. The Repository will store and fetch this data
	/// into/from a SQLite db.
	/// </summary>
	[Table("VmcSynoptics")]
	public class VmcSynopticRecord : DbRecordBase
	{
		/// <summary>
		/// One synoptic per gateway; the per-zone values are flattened into six numbered columns.
		/// </summary>
		[PrimaryKey]
		public String	GatewayId	{ get; set; }

		// These are ALL of the patterned fields...

		public Double? Zone1Humidity { get; set; }
		/// <summary>
		/// Nulls mark zones that do not exist or reported nothing; at most six zones fit.
		/// </summary>
		public Double? Zone2Humidity { get; set; }
		public Double? Zone3Humidity { get; set; }
		public Double? Zone4Humidity { get; set; }
		public Double? Zone5Humidity { get; set; }
		public Double? Zone6Humidity { get; set; }

		/// <summary>
		/// Air-quality readings per zone, null when absent.
		/// </summary>
		public Double? Zone1Cov { get; set; }
		public Double? Zone2Cov { get; set; }
		public Double? Zone3Cov { get; set; }
		public Double? Zone4Cov { get; set; }
		public Double? Zone5Cov { get; set; }
		public Double? Zone6Cov { get; set; }

		/// <summary>
		/// Nullable, so a missing zone has no energy source at all.
		/// </summary>
		public eZoneEnergySource?Zone1EnergySource { get; set; }
		public eZoneEnergySource?Zone2EnergySource { get; set; }
		public eZoneEnergySource?Zone3EnergySource { get; set; }
		public eZoneEnergySource?Zone4EnergySource { get; set; }
		public eZoneEnergySource?Zone5EnergySource { get; set; }
		public eZoneEnergySource?Zone6EnergySource { get; set; }

		/// <summary>
		/// Null when the temperature is not available.
		/// </summary>
		public Double? ExternalAirTemp { get; set; }
		public Double? EjectedAirTemp { get; set; }
		public Double? InletAirTemp { get; set; }
		public Double? OutletAirTemp { get; set; }

		/// <summary>
		/// Number of VMC sensors connected to the plant: of them, either 0, 1, or 2.
		/// </summary>
		public Int32 AirPlusSensorNumber { get; set; }
		/// <summary>
		/// Both populated if AirPlusSensorNumber = 2, else only the 1st one is populated.
		/// </summary>
		public Double VmcHumiditySensor1 { get; set; }
		/// <summary>
		/// Meaningful only when AirPlusSensorNumber is 2.
		/// </summary>
		public Double VmcHumiditySensor2 { get; set; }

		/// <summary>
		/// These follow the same population rule as the humidity sensors.
		/// </summary>
		public Double VmcCovSensor1 { get; set; }
		public Double VmcCovSensor2 { get; set; }
	} // class
} // namespace
