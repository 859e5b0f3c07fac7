/*
 * Holds a snapshot of one gateway's plant readings and domestic-hot-water settings, stored with
 * GatewayId as the primary key so that each gateway has one row. The constructor creates the three
 * variable objects, so they are non-null on a new instance. Clone copies the plain values and
 * calls Clone on each variable object instead of reusing it.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Entities
{
   public class BsbPlantData: IEntity, IValidatable, ICloneable
   {
      public BsbPlantData()
      {
         DhwMode = new OptionVariable<eBsbDhwMode>();
         DhwComfortTemp = new NumericVariable();
         DhwReducedTemp = new NumericVariable();
      }

      public string GatewayId { get; set; }

      public OptionVariable<eBsbDhwMode> DhwMode { get; set; }
      public NumericVariable DhwComfortTemp { get; set; }
      public NumericVariable DhwReducedTemp { get; set; }
      public double DhwStorageTemp { get; set; }
      public bool HasDhwStorageProbe { get; set; }
      public double OutsideTemp { get; set; }
      public bool HasOutsideTempProbe { get; set; }
      public bool DhwEnabled { get; set; }
      public bool IsDhwProgReadOnly { get; set; }
      public bool OutsideTempError { get; set; }
      public bool DhwStorageTempError { get; set; }

      #region IValidatable members

      /// <summary>
      /// Only the gateway id is checked; the variables and readings are not validated.
      /// </summary>
      public void Validate()
      {
         Check.That<Invariant>()
            .WithId("710201001009").IsNotNullOrEmpty(GatewayId);
      }

      #endregion

      #region IEntity members

      /// <summary>
      /// The primary key is the raw GatewayId. Unlike the composite keys of the other entities, it
      /// is not trimmed.
      /// </summary>
      object IEntity.PrimaryKey => GatewayId;

      public DateTime LastUpdate { get; set; }

      #endregion

      #region ICloneable members

      /// <summary>
      /// The three variable properties are cloned through their own Clone methods, so this method
      /// requires them to be non-null on the source.
      /// </summary>
      public BsbPlantData Clone()
      {
         return new BsbPlantData
         {
            GatewayId = GatewayId,
            DhwEnabled = DhwEnabled,
            DhwStorageTemp = DhwStorageTemp,
            HasDhwStorageProbe = HasDhwStorageProbe,
            DhwComfortTemp = DhwComfortTemp.Clone(),
            DhwReducedTemp = DhwReducedTemp.Clone(),
            DhwMode = DhwMode.Clone(),
            OutsideTemp = OutsideTemp,
            HasOutsideTempProbe = HasOutsideTempProbe,
            LastUpdate = LastUpdate,
            IsDhwProgReadOnly = IsDhwProgReadOnly,
            OutsideTempError = OutsideTempError,
            DhwStorageTempError = DhwStorageTempError,
         };
      }

      object ICloneable.Clone()
      {
         return Clone();
      }

      #endregion
   }
}
