/*
 * Maps a row of the BsbHolidays table: one dated period for a gateway zone, with an Index and an
 * IsOutOfService flag. Only Key is unique, so the gateway, zone and Index can repeat.
 */
using System;
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("BsbHolidays")]
	public class BsbHolidayRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	Key	{ get; set; }

		public String		GatewayId				{ get; set; }
		public Int32		ZoneNumber			{ get; set; }
		public Int32		Index						{ get; set; }
		public DateTime Period_LowerBound	{ get; set; }
		public DateTime	Period_UpperBound	{ get; set; }
		public Boolean	IsOutOfService		{ get; set; }
	} // class
} // namespace
