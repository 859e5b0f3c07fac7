/*
 * Maps the CO2Reports table. GatewayId is the primary key, so each gateway keeps at most one pair
 * of whole-number savings figures.
 */
using System;
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("CO2Reports")]
	public class CO2ReportRecord : DbRecordBase
	{
		[PrimaryKey]
		public string GatewayId			{ get; set; }

		public Int32 SavedAsKilograms	{ get; set; }
		public Int32 SavedCarKilometers	{ get; set; }
	} // class
} // namespace
