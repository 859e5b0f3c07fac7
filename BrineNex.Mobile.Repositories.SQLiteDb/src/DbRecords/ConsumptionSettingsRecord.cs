/*
 * Maps the ConsumptionSettings table, one row per gateway: currency, gas type and energy unit
 * enums plus optional unit costs.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;
using BrineNex.Common.UnitOfMeasures;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords
{
	[Table("ConsumptionSettings")]
	public class ConsumptionSettingsRecord : DbRecordBase
	{
		[PrimaryKey]
		public String	GatewayId	{ get; set; }

		public eCurrency	Currency		{ get; set; }
		public eGasType	GasType		{ get; set; }
		public eGasEnergyUnit GasEnergyUnit{ get; set; }

		/// <summary>
		/// The costs are nullable, so an unset cost stays null rather than reading back as zero.
		/// </summary>
		public Double?ElectricityCost	{ get; set; }
		public Double?GasCost			{ get; set; }		
	} // class
} // namespace
