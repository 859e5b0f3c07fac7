/*
 * Maps the RemoteControls table, one row per gateway: nullable request and expiry times plus an
 * IsSpecified flag.
 */
using System;
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("RemoteControls")]
	public class RemoteControlRecord : DbRecordBase
	{
		[PrimaryKey]
		public string GatewayId				{ get; set; }

		public DateTime? ExpiresOn			{ get; set; }

		public DateTime? RequestedOn		{ get; set; }

		public Boolean	IsSpecified			{ get; set; }
	} // class
} // namespace
