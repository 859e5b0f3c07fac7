/*
 * Maps the BusErrors table: one fault entry per row for a gateway, with timestamp, index,
 * multiplicity, code, priority, description and resettable/blocking flags. Only Key is unique.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("BusErrors")]
	public class BusErrorRecord : DbRecordBase
	{
		[PrimaryKey]
		public String Key { get; set; }

		public String	GatewayId			{ get; set; }	
		public DateTime UtcTimestamp		{ get; set; }
		public Int32	FaultIndex			{ get; set; }
		public Int32	Multiplicity		{ get; set; }
		public String	FaultCode			{ get; set; }
		public Int32	Priority			{ get; set; }
		public String	ErrorDescription	{ get; set; }
		
		public Boolean	IsResettable				{get;set;}
		public Boolean	IsBlocking					{get;set;}
	} // class
} // namespace
