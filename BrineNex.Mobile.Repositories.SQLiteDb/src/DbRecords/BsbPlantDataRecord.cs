/*
 * Maps the BsbPlantData table. GatewayId is the primary key, so there is at most one row per
 * gateway, holding current readings, probe and error flags, and set-point ranges.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("BsbPlantData")]
	public class BsbPlantDataRecord : DbRecordBase
	{
		[PrimaryKey]
		public String GatewayId { get; set; }
		
		public Double DhwStorageTemp { get; set; }
		public Boolean HasDhwStorageProbe { get; set; }
		/// <summary>
		/// sqlite-net stores enum columns such as DhwMode by their integer value unless the enum is
		/// marked StoreAsText, so renumbering enum members changes how saved rows read back.
		/// </summary>
		public eBsbDhwMode DhwMode { get; set; }
		public String AllowedDhwModes { get; set; }
		
		public Double OutsideTemp { get; set; }
		public Boolean HasOutsideTempProbe { get; set; }

		public Double DhwComfortTemp_Min { get; set; }
		public Double DhwComfortTemp_Max { get; set; }
		public Double DhwComfortTemp_Value { get; set; }
		public Double DhwComfortTemp_Step { get; set; }

		public Double DhwReducedTemp_Min { get; set; }
		public Double DhwReducedTemp_Max { get; set; }
		public Double DhwReducedTemp_Value { get; set; }
		public Double DhwReducedTemp_Step { get; set; }

		public Boolean DhwEnabled { get; set; }
		public Boolean IsDhwProgReadOnly { get; set; }

		public Boolean OutsideTempError { get; set; }
		public Boolean DhwStorageTempError { get; set; }
	} // class
} // namespace
