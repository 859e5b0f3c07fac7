/*
 * Maps the EnergyAccountsV2 table: gas and electric decimal amounts for a gateway, split by period
 * and usage. Each row is identified only by its string Key.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("EnergyAccountsV2")]
	public class EnergyAccountRecord : DbRecordBase
	{
		[PrimaryKey]
		public string Key { get; set; }

		public String	GatewayId	{	get; set; }

		public eEnergyAccountPeriod Period { get; set; }

		public eEnergyUsage Usage { get; set; }

		public Decimal Gas { get; set; }
		public Decimal Electric { get; set; }
	} // class
} // namespace
