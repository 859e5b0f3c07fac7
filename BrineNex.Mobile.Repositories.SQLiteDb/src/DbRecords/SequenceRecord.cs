/*
 * Maps the Sequences table: a series of Y values for a gateway, period and kind, packed into one
 * text column and anchored at FirstXValue. Only Key is unique.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("Sequences")]
	public class SequenceRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	Key	{ get; set; }

		public String		GatewayId			{ get; set; }
		public eSequencePeriod Period			{ get; set; }
		public eSequenceKind Kind				{ get; set; }
		public String		YValuesAsCsv 		{ get; set; }
		public DateTime	FirstXValue { get; set; }
	}
} // namespace
