/*
 * Holds one numbered holiday period of a gateway zone, keyed by gateway, zone and index. The
 * setters of those three fields rebuild Key through MakeKey, and the constructor starts Period at
 * an empty range at the Unix epoch so that it is set on a new instance. Validate checks that the
 * zone is 1 to 3 and the index is 0 to 7. HaveSameValues compares two instances by content, and
 * Clone copies every property into a new object.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Entities
{
   public class BsbHoliday: IEntity, IValidatable, ICloneable
   {
      #region data members

      private string   m_gatewayId;
      private int      m_zoneNumber;
      private int      m_index;

      /// <summary>
      /// ToKind makes this a UTC value, so both bounds of the empty range carry UTC kind.
      /// </summary>
      private static readonly DateTime ms_1stJan1970 =
         new DateTime(1970, 1, 1).ToKind(DateTimeKind.Utc);

      /// <summary>
      /// Both the lower and the upper bound are the epoch. The constructor uses this range as the
      /// default Period.
      /// </summary>
      private static readonly Range<DateTime> ms_emptyPeriod =
         new Range<DateTime>(ms_1stJan1970, ms_1stJan1970);

      #endregion

      #region ctor

      public BsbHoliday()
      {
         Period = ms_emptyPeriod;
      }

      #endregion

      #region private methods

      private void      _UpdateKey()
      {
         Key = MakeKey(GatewayId, ZoneNumber, Index);
      }

      #endregion

      #region public properties

      public string        Key               { get; set; }

      /// <summary>
      /// Joins the trimmed gateway (null treated as empty), the zone and the index with "|"; for
      /// example ("gw", 2, 5) gives "gw|2|5".
      /// </summary>
      public static string MakeKey(string gatewayId, int zoneNumber, int index)
      {
         return (gatewayId ?? string.Empty).Trim() + "|" + zoneNumber + "|" + index;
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

      public int           Index
      {
         get { return m_index; }
         set { m_index = value; _UpdateKey(); }
      }

      public Range<DateTime> Period          { get; set; }

      public bool          IsOutOfService    { get; set; }

      #endregion

      #region public methods

      /// <summary>
      /// Two nulls are equal through ReferenceEquals, and a single null is not. The identity fields
      /// must match. After that, two holidays that are both out of service count as equal whatever
      /// their periods; otherwise their Period values must be equal.
      /// </summary>
      public static bool   HaveSameValues(BsbHoliday one, BsbHoliday other)
      {
         if (ReferenceEquals(one, other)) return true;
         if (one == null || other == null) return false;
         if (one.GatewayId != other.GatewayId) return false;
         if (one.ZoneNumber != other.ZoneNumber) return false;
         if (one.Index != other.Index) return false;
         if (one.IsOutOfService && other.IsOutOfService) return true;
         if (one.Period.Equals(other.Period)) return true;

         return false;
      }

      #endregion

      #region IEntity members

      object     IEntity.    PrimaryKey      { get { return Key; } }

      public DateTime LastUpdate { get; set; }

      #endregion

      #region IValidatable members

      public void Validate()
      {
         // The zone must be 1 to 3, narrower than the 0 to 6 that ActionHistoryItem accepts, and
         // Index 0 to 7 allows eight slots per zone.
         Check.That<Invariant>()
            .WithId("161027155421").IsNotNullOrEmpty(GatewayId)
            .WithId("161027155426").IsTrue(ZoneNumber >= 1 && ZoneNumber <= 3)
            .WithId("161027155436").IsTrue(Index >= 0 && Index <= 7)
            .WithId("161027155914").IsNotNull(Period);
      }

      #endregion

      #region ICloneable members

      /// <summary>
      /// Key is assigned after GatewayId, ZoneNumber and Index, which have already rebuilt it, so
      /// the copy ends with the source's Key even if that Key was set directly.
      /// </summary>
      public BsbHoliday Clone()
      {
         return new BsbHoliday
         {
            GatewayId = GatewayId,
            ZoneNumber = ZoneNumber,
            Index = Index,
            Key = Key,
            LastUpdate = LastUpdate,
            Period = Period,
            IsOutOfService = IsOutOfService,
         };
      }

      object ICloneable.Clone()
      {
         return Clone();
      }

      #endregion
   }
}
