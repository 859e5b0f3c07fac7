using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	/// <summary>
	/// Menu metadata for one gateway; the key is composed by the caller.
	/// </summary>
	[Table("MenuItemInfos")]
	public class MenuItemInfoRecord : DbRecordBase
	{
		[PrimaryKey]
		public String Key { get; set; }

		public String		GatewayId			{ get; set; }
		public eMenuItem	MenuItem			{ get; set; }
		public Boolean		ReadOnly			{ get; set; }
		public Boolean		IsEnum				{ get; set; }
		public Decimal		Value				{ get; set; }
		public Decimal		MinValue			{ get; set; }
		public Decimal		MaxValue			{ get; set; }

		public String		UnitLabel			{ get; set; }
		public Int32		Decimals			{ get; set; }
		/// <summary>
		/// The option list is kept as a single string, since the row holds only flat values.
		/// </summary>
		public String		Options				{ get; set; }
		public Decimal		Step				{ get; set; }
		public eMeasurementSystem MeasurementSystem		{ get; set; }

		/// <summary>
		/// We need to archive NodeId and Text not for displaying, but to compare with the values stored within every single package
		/// received from the MQTT backend. If some of them has been changed, we're forced to re-issue a HTTP request to rebuild the
		/// MenuItemInfos db table's content because it's no more up-to-date.
		/// </summary>
		public String		NodeId				{ get; set; }
		public String		Text				{ get; set; }

		/// <summary>
		/// Stored per item, so an item's read behaviour survives a restart.
		/// </summary>
		public Boolean 		ContinuousRead		{ get; set; }

		/// <summary>
		/// The culture is stored with the row so that text saved in another language can be
		/// recognised.
		/// </summary>
		public String		Culture				{ get; set; }
	} // class
} // namespace
