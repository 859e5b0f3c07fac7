using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	/// <summary>
	/// Real and virtual zones share this table, so the VirtualInfo columns are ignored for
	/// non-virtual rows.
	/// </summary>
	[Table("Zones")]
	public class ZoneRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	Key	{ get; set; }

		public String	GatewayId			{ get; set; }
		public Int32	ZoneNumber			{ get; set; }
		public String	Name				{ get; set; }
		
		public bool		HasRoomSensor		{ get; set; }
		public bool		GeofenceDerogaEnabled{get;set;}

		// These fields are specific of a VirtualZone, but we put them here too rather than having a separate
		// db-record for the VirtualZone. The nicest thing IMO would be to store Zone and VirtualZone belonging
		// the same table, but sqlite-net doesn't provide TPH inheritance, so this really is the best we can do.
		public Boolean	IsVirtual					{get;set;}
		public Boolean  IsHidden					{get;set;}
		public eVirtHeatRequestMode VirtualInfo_HeatRequestMode	{get;set;}
		public eVirtThermoregModeHeat VirtualInfo_ThermoregModeHeat	{get;set;}
		public eVirtThermoregModeCool VirtualInfo_ThermoregModeCool	{get;set;}
		public Boolean  VirtualInfo_IsUndefined		{get;set;}
	}
} // namespace
