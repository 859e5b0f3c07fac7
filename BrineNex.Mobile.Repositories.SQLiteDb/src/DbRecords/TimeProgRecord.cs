/*
 * Maps the TimeProgs table: a weekly plan stored as one text column for a gateway and program id,
 * with its measurement system. Only Key is unique.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("TimeProgs")]
	public class TimeProgRecord : DbRecordBase
	{
		[PrimaryKey]
		public String Key { get; set; }

		public String			GatewayId			{ get; set; }
		public eProgId			ProgId				{ get; set; }
		public String			WeeklyPlan			{ get; set; }
		public eMeasurementSystem MeasurementSystem		{ get; set; }
	}
} // namespace
