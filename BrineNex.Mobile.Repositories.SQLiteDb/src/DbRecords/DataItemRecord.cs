/*
 * Maps the DataItems table: one typed data item per gateway zone, holding its value with bounds,
 * decimals, step, option lists, state flags and an optional expiry. Only Key is unique.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("DataItems")]
	public class DataItemRecord : DbRecordBase
	{
		[PrimaryKey]
		public String Key { get; set; }

		public String		GatewayId			{ get; set; }
		public Int32		Zone					{ get; set; }
		public eDataItemId	ItemId				{ get; set; }
		public Boolean		IsReadOnly			{ get; set; }
		public eDataItemKind Kind				{ get; set; }
		public Decimal		Value				{ get; set; }
		public Decimal		Min					{ get; set; }
		public Decimal		Max					{ get; set; }
		public Int32		Decimals			{ get; set; }
		/// <summary>
		/// Options and OptionTexts are single text columns, so the code that writes them and the
		/// code that reads them must use the same encoding.
		/// </summary>
		public String		Options				{ get; set; }
		public String		OptionTexts			{ get; set; }
		public Decimal		Step				{ get; set; }
		public Boolean		IsError				{ get; set; }
		public Boolean		IsInvalid			{ get; set; }
		public Boolean		IsHidden			{ get; set; }
		public DateTime?	ExpiresOn			{ get; set; }
		public eMeasurementSystem MeasurementSystem		{ get; set; }
		public String		Culture				{ get; set; }
		public String		UnitLabel			{ get; set; }
	}
} // namespace
