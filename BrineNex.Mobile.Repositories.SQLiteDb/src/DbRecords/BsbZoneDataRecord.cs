/*
 * Maps the BsbZoneData table: per-zone mode, activity flags, room readings and four temperature
 * set-points, each with its own value, bounds and step.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("BsbZoneData")]
	public class BsbZoneDataRecord : DbRecordBase
	{
		/// <summary>
		/// Key is the only unique column. GatewayId and ZoneNumber are plain columns, so nothing
		/// here stops two rows from naming the same zone.
		/// </summary>
		[PrimaryKey]
		public String	Key	{ get; set; }

		public String GatewayId { get; set; }
		public Int32 ZoneNumber { get; set; }

		public eBsbZoneMode Mode { get; set; }
		/// <summary>
		/// The allowed modes are kept in one text column because sqlite-net maps only scalar
		/// properties, so the writer and the reader must agree on its encoding.
		/// </summary>
		public String AllowedModes { get; set; }
		public Boolean IsHeatingActive { get; set; }
		public Boolean IsCoolingActive { get; set; }

		public bool HasRoomSensor { get; set; }

		/// <summary>
		/// Each set-point is flattened into four columns that share a prefix: Value, Min, Max and
		/// Step.
		/// </summary>
		public Double ChComfortTemp_Value { get; set; }
		public Double ChComfortTemp_Min { get; set; }
		public Double ChComfortTemp_Max { get; set; }
		public Double ChComfortTemp_Step { get; set; }

		public Double ChReducedTemp_Value { get; set; }
		public Double ChReducedTemp_Min { get; set; }
		public Double ChReducedTemp_Max { get; set; }
		public Double ChReducedTemp_Step { get; set; }

		public Double CoolComfortTemp_Value { get; set; }
		public Double CoolComfortTemp_Min { get; set; }
		public Double CoolComfortTemp_Max { get; set; }
		public Double CoolComfortTemp_Step { get; set; }

		public Double CoolReducedTemp_Value { get; set; }
		public Double CoolReducedTemp_Min { get; set; }
		public Double CoolReducedTemp_Max { get; set; }
		public Double CoolReducedTemp_Step { get; set; }

		public Double RoomTemp { get; set; }

		public Boolean HeatOrCoolRequest { get; set; }

		public Double ChProtectionTemp { get; set; }
		public Double CoolProtectionTemp { get; set; }

		public Boolean UseReducedOperationModeOnHoliday { get; set; }
		public Double DesiredRoomTemp { get; set; }

		public Boolean RoomTempError { get; set; }
	}
} // namespace
