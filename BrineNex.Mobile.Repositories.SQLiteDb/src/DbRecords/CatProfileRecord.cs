/*
 * Maps the CatProfiles table with one contact profile per gateway, since GatewayId is the primary
 * key.
 */
using System;
using SQLite;
using SQLite.Repos;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("CatProfiles")]
	public class CatProfileRecord : DbRecordBase
	{
		[PrimaryKey]
		public String GatewayId { get; set; }

		public String	Name						{ get; set; }
		public String	Address					{ get; set; }
		public String City						{ get; set; }
		public String Admin1Name			{ get; set; }
		public String Admin2Name			{ get; set; }
		public String CountryCode			{ get; set; }
		public String Phone						{ get; set; }
		public Boolean	ReadOnly				{ get; set; }
		public String Email						{ get; set; }
		/// <summary>
		/// Null means no next maintenance date is stored, which is distinct from any real date.
		/// </summary>
		public DateTime? NextMaintenance	{ get; set; }
		public String Url							{ get; set; }
	} // class
} // namespace
