/*
 * Persists one action record per gateway, zone and UTC instant as an IEntity whose primary key is
 * the string Key. Each setter of GatewayId, ZoneNumber and UtcTimestamp rebuilds Key through
 * MakeKey, so Key stays in step with those three fields in whatever order they are set. Validate
 * checks the gateway and the zone range, and Equals and GetHashCode work on the three key fields
 * plus ActionKind.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.UnitOfMeasures;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
   #region class ActionHistoryItem

   public class ActionHistoryItem: IEntity, IValidatable
   {
      #region data members

      private string   m_gatewayId;
      private int      m_zoneNumber;
      private DateTime m_utcTimestamp;

      #endregion

      #region private methods

      /// <summary>
      /// Called from each key-field setter and reads the public properties, so a field still at its
      /// default contributes an empty gateway, zone 0 or zero ticks to the key.
      /// </summary>
      private void      _UpdateKey()
      {
         Key = MakeKey(GatewayId, ZoneNumber, UtcTimestamp);
      }

      #endregion

      #region public properties

      public string        Key               { get; set; }

      /// <summary>
      /// Joins the trimmed gateway (null treated as empty), the zone and the timestamp's ticks with
      /// "|"; for example " gw1 ", zone 2 and a timestamp of 1000 ticks give "gw1|2|1000".
      /// </summary>
      public static string MakeKey(string gatewayId, int zoneNumber, DateTime utcTimestamp)
      {
         return (gatewayId ?? string.Empty).Trim() + "|" + zoneNumber + "|" +
            utcTimestamp.Ticks;
      }

      public string        GatewayId
      {
         get { return m_gatewayId; }
         set { m_gatewayId = value; _UpdateKey(); }
      }

      public int           ZoneNumber
      {
         get { return m_zoneNumber; }
         set { m_zoneNumber = value; _UpdateKey(); }
      }

      public DateTime      UtcTimestamp
      {
         get { return m_utcTimestamp; }
         set { m_utcTimestamp = value; _UpdateKey(); }
      }

      public eActionKind   ActionKind        { get; set; }

      object     IEntity.    PrimaryKey      { get { return Key; } }

      #endregion

      #region IEntity members

      public DateTime LastUpdate { get; set; }

      #endregion

      #region IValidatable members

      public void Validate()
      {
         // Zones 0 through 6 are accepted here, so zone 0 is a valid value for this entity.
         Check.That<Invariant>()
            .WithId("160526151247").IsNotNullOrEmpty(GatewayId)
            .WithId("160526151252").IsTrue(ZoneNumber >= 0 && ZoneNumber <= 6);
      }

      #endregion

      #region overriden methods

      /// <summary>
      /// Checks reference equality first, then compares values. ActionKind is compared although it
      /// is not part of Key, so two items that share a key but differ in kind are not equal.
      /// </summary>
      public override bool Equals(object obj)
      {
         if (this == obj) return true;
         ActionHistoryItem other = obj as ActionHistoryItem;
         if (other == null) return false;
         if (GatewayId != other.GatewayId) return false;
         if (ZoneNumber != other.ZoneNumber) return false;
         if (UtcTimestamp != other.UtcTimestamp) return false;
         if (ActionKind != other.ActionKind) return false;

         return true;
      }

      /// <summary>
      /// Mixes the same four values that Equals compares, multiplying by 397 before each XOR, so
      /// equal items produce equal hashes.
      /// </summary>
      public override int GetHashCode()
      {
         return ((m_gatewayId.GetHashCode()
            * 397 ^ m_zoneNumber)
            * 397 ^ m_utcTimestamp.GetHashCode())
            * 397 ^ (int) ActionKind;
      }

      #endregion
   }

   #endregion
}
