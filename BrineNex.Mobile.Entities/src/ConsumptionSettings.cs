/*
 * Holds the per-gateway consumption pricing settings, keyed by GatewayId; Validate performs no
 * checks.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.UnitOfMeasures;

namespace BrineNex.Mobile.Entities
{
   public class ConsumptionSettings: IEntity, IValidatable
   {
      #region public properties

      public string            GatewayId      { get; set; }
      public eCurrency         Currency       { get; set; }
      public eGasType          GasType        { get; set; }
      public eGasEnergyUnit    GasEnergyUnit  { get; set; }
      /// <summary>
      /// Both costs are nullable, so an unset cost stays distinct from a cost of 0.
      /// </summary>
      public double?           ElectricityCost{ get; set; }
      public double?           GasCost        { get; set; }

      public DateTime      LastUpdate     { get; set; }

      public void Validate()
      {
      }

      object     IEntity.    PrimaryKey        { get { return GatewayId; } }

      /// <summary>
      /// Returns defaultValue, which is natural gas unless another value is given, whenever
      /// EnumUtils judges GasType invalid.
      /// </summary>
      public eGasType GasTypeOrDefault(eGasType defaultValue = eGasType.NaturalGas)
      {
         return EnumUtils.IsInvalid(GasType) ? defaultValue : GasType;
      }

      #endregion
   }
}
