/*
 * Maps a row of the ActionHistory table through sqlite-net: a timestamped action kind for one
 * gateway zone, identified only by its string Key.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("ActionHistory")]
	public class ActionHistoryRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	Key	{ get; set; }

		public String		GatewayId	{ get; set; }
		public Int32		ZoneNumber	{ get; set; }		
		public DateTime	UtcTimestamp{ get; set; }
		public eActionKind ActionKind		{ get; set; }
	} // class
} // namespace
