/*
 * Maps the Plants table, one row per gateway: identity and firmware strings, a flattened location,
 * system and link types, time settings, and owner and log-expiry data.
 */
using System;
using SQLite;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("Plants")]
	public class PlantRecord : DbRecordBase
	{
		[PrimaryKey]
		public string GatewayId							{ get; set; }
		
		public string GatewaySerial						{ get; set; }
		public string GatewayFwVersion					{ get; set; }
		public string Name								{ get; set; }

		/// <summary>
		/// The Location_ columns flatten one location into scalars. The numeric ones are
		/// non-nullable and cannot mark a location as absent, while LocationSpecified can.
		/// </summary>
		public Boolean LocationSpecified				{ get; set; }
		public string Location_CountryCode				{ get; set; }
		public string Location_Address					{ get; set; }
		public string Location_CityName					{ get; set; }
		public Int64 Location_CityId					{ get; set; }
		public string Location_Admin1Name				{ get; set; }
		public Int64 Location_Admin1Id					{ get; set; }
		public string Location_Admin2Name				{ get; set; }
		public Int64 Location_Admin2Id					{ get; set; }
		public double Location_Latitude					{ get; set; }
		public double Location_Longitude				{ get; set; }
		public string Location_PostalCode				{ get; set; }
		public double Location_Radius					{ get; set; }

		/// <summary>
		/// SystemType, LinkType, LastUsedTimeProg, WeatherProvider and MeasurementSystem are enums,
		/// stored by their integer value unless they are marked StoreAsText.
		/// </summary>
		public eGwSystemType SystemType					{ get; set; }
		public Int32 UtcOffset							{ get; set; }
		public eGwLinkType LinkType						{ get; set; }

		public eTimeProgKind LastUsedTimeProg			{ get; set; }

		public eWeatherProvider WeatherProvider			{ get; set; }
		public Boolean TeleControlledByGuest			{ get; set; }

		public eMeasurementSystem MeasurementSystem		{ get; set; }

		public Int32 MqttApiVersion						{ get; set; }

		public String Owner								{ get; set; }

		/// <summary>
		/// Null means no log expiry date is stored.
		/// </summary>
		public DateTime? CustomLogExpiresOn				{ get; set; }
	}
} // namespace
