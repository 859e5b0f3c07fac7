/*
 * Maps the Geofence table: a gateway's geofence event, keyed by Key. Its Timestamp property is
 * stored in the column Timestamp_V2, not under the property name.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("Geofence")]
	public class GeofenceRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	Key	{ get; set; }

		public String GatewayId {	get; set; }
		[Column("Timestamp_V2")]
		public DateTime Timestamp {	get; set; }

		public eGeofenceEvent Event {	get; set; }
	} // class
} // namespace
