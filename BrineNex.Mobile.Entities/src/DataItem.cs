/*
 * Represents one typed value of a gateway, at gateway level or per zone, together with the
 * metadata needed to show or edit it: kind, range, step, decimals, options and unit. Key joins the
 * gateway, zone and item id, and each of those three setters rebuilds it. The static Create
 * methods build numeric, enum, boolean and zone-name items, and OptionDictionary and the ValueAs
 * methods read them back. Validate ties Zone to whether the item id is zone-based.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities.Infrastructure;

namespace BrineNex.Mobile.Entities
{
   public class DataItem: IEntity, IValidatable, ICloneable
   {
      #region data members

      private string       m_gatewayId;
      private int          m_zone;
      private eDataItemId  m_id;

      #endregion

      #region public properties

      public eDataItemId   ItemId        
      {
         get { return m_id; }
         set
         {
            m_id = value; 
            _UpdateKey();
         }
      }

      /// <summary>
      /// This may represent the zone index (1-6) or the zone "variant". Items with zone==0 are
      /// gateway level
      /// </summary>
      public int        Zone            
      { 
         get { return m_zone; } 
         set
         {
            m_zone = value;
            _UpdateKey();
         }
      }

      public eDataItemKind Kind        { get; set; }

      public bool          IsReadOnly  { get; set; }

      public bool          IsError     { get; set; }

      public bool          IsInvalid   { get; set; }

      public bool          IsHidden    { get; set; }

      /// <summary>
      /// Every kind stores its value as a decimal: booleans as 0 or 1 and enums as their integer
      /// value.
      /// </summary>
      public decimal       Value       { get; set; }

      public decimal       Min         { get; set; }

      public decimal       Max         { get; set; }

      public int           Decimals    { get; set; }

      /// <summary>
      /// Options and OptionTexts are parallel lists matched by position, and OptionDictionary
      /// requires them to have equal lengths.
      /// </summary>
      public List<int>     Options     { get; set; }

      public List<string>  OptionTexts { get; set; }

      public decimal       Step        { get; set; }

      public string        Key         { get; set; }

      /// <summary>
      /// If null, the item doesn't expire.
      /// Otherwise, it is replaced by new data. For instance, with temperature specific gas consumption, when you get a 
      /// one-hour bucket, next hour it is expired and the system substitutes it with a new one.
      /// </summary>
      public DateTime?     ExpiresOn    { get; set; }
      

      /// <summary>
      /// Uses the enum's name for the id; for example ("gw", 0, eDataItemId.ZoneName) gives
      /// "gw|0|ZoneName". The gateway is trimmed and null becomes empty.
      /// </summary>
      public static string MakeKey(string gatewayId, int zone, eDataItemId id)
      {
         return gatewayId.EmptyIfNull().Trim() + "|" + zone + "|" + id;
      }

      public string        GatewayId
      {
         get { return m_gatewayId; }
         set
         {
            m_gatewayId = value;
            _UpdateKey();
         }
      }

      public eMeasurementSystem MeasurementSystem        { get; set; }

      /// <summary>
      /// Culture, if there is one. Only valid for eDataItemId.Time, and eDataItemId.Date
      /// </summary>
      public string              Culture                 { get; set; }

      public string              UnitLabel               { get; set; }

      /// <summary>
      /// Pairs each option with the text at the same index; for example Options [0, 1] and texts
      /// ["Off", "On"] give {0: "Off", 1: "On"}. A repeated option value makes Add throw
      /// ArgumentException.
      /// </summary>
      public Dictionary<int, string> OptionDictionary()
      {
         Check.That<PreCondition>()
            .WithId("191106092223").IsNotNull(Options)
            .WithId("191106092241").IsNotNull(OptionTexts)
            .WithId("191106092247").IsTrue(Options.Count == OptionTexts.Count);
         Dictionary<int, string> ret = new Dictionary<int, string>(Options.Count);
         var index = -1;
         foreach (var option in Options)
         {
            ++index;
            ret.Add(option, OptionTexts[index]);
         }

         return ret;
      }

      public bool               ValueAsBoolean()
      {
         // The cast truncates toward zero, so 0.7 reads as false and -1 as true.
         return (int) Value != 0;
      }

      public T                  ValueAsEnum<T>() where T: struct, IComparable
      {
         // Truncates Value to an int and passes its string form to ParseOrInvalid; for example 2.9
         // becomes "2".
         return EnumHelper<T>.ParseOrInvalid(((int) Value).ToString());
      }

      #region IEntity members

      object IEntity.      PrimaryKey     { get { return Key; } }

      public DateTime LastUpdate { get; set; }

      #endregion

      #region IValidatable members

      public void Validate()
      {
         Check.That<Invariant>()
            .WithId("190926143155").IsNotNullOrEmpty(GatewayId)
            .WithId("190926143158").IsTrue(EnumUtils.IsValid(ItemId))
            .WithId("190926143202").IsTrue(EnumUtils.IsValid(MeasurementSystem))
            .WithId("190926143205").IsTrue(Zone >= 0 && Zone <= 6)
            .WithId("190926143208").IsTrue(EnumUtils.IsValid(Kind));
         // Zone-based ids need a zone above 0 and all other ids must use 0, so the same id cannot
         // be stored both ways.
         if (DataItemHelper.HasZone(ItemId))
         {
            Check.That<Invariant>().WithId("191002184028").IsTrue(Zone > 0);
         }
         else
         {
            Check.That<Invariant>().WithId("191002184047").IsTrue(Zone == 0);
         }
      }

      #endregion

      private void _UpdateKey()
      {
         Key = MakeKey(GatewayId, Zone, ItemId);
      }
      #endregion

      #region ICloneable implementation

      /// <summary>
      /// Cloning is reachable only through ICloneable, so callers cast the result back to DataItem.
      /// </summary>
      object ICloneable.Clone()
      {
         return _Clone();
      }

      /// <summary>
      /// Key is copied after the three key fields have already rebuilt it. Options and OptionTexts
      /// are assigned by reference, so the clone and the source hold the same list instances.
      /// </summary>
      private DataItem  _Clone()
      {
         return new DataItem
         {
            GatewayId = GatewayId,
            Zone = Zone,
            ItemId = ItemId,
            Key = Key,
            MeasurementSystem = MeasurementSystem,
            LastUpdate = LastUpdate,

            Kind = Kind,
            Value = Value,
            Min = Min,
            Max = Max,
            Step = Step,
            Decimals = Decimals,
            Options = Options,
            OptionTexts = OptionTexts,
            IsReadOnly = IsReadOnly,
            IsError = IsError,
            IsInvalid = IsInvalid,
            IsHidden = IsHidden,
            Culture = Culture,
            UnitLabel = UnitLabel,
            ExpiresOn = ExpiresOn,
         };
      }

      #endregion

      /// <summary>
      /// Only Value is set besides the key fields and the kind, so Min, Max and Options stay at
      /// their defaults.
      /// </summary>
      public static DataItem CreateZoneName(string gatewayId, int zone, int value)
      {
         return new DataItem
         {
            GatewayId = gatewayId,
            Zone = zone,
            ItemId = eDataItemId.ZoneName,
            Kind = eDataItemKind.Numeric,
            Value = value
         };
      }

      /// <summary>
      /// Min and Max come from the range bounds, and the value is not clamped to them.
      /// </summary>
      public static DataItem CreateNumeric(string gatewayId, int zone, eDataItemId itemId, decimal value,
         Range<decimal> range, int decimals, decimal step, string unitLabel)
      {
         return new DataItem
         {
            GatewayId = gatewayId,
            Zone = zone,
            ItemId = itemId,
            Kind = eDataItemKind.Numeric,
            Value = value,
            Min = range.LowerBound,
            Max = range.UpperBound,
            Decimals = decimals,
            Step = step,
            UnitLabel = unitLabel
         };
      }

      /// <summary>
      /// With optionsDict, its keys and values become Options and OptionTexts in the dictionary's
      /// enumeration order. Otherwise the enum's values and names are filtered by literalFilter,
      /// and the two lists line up only if Values and NamedValues enumerate the enum in the same
      /// order.
      /// </summary>
      public static DataItem CreateEnum<TEnum>(string gatewayId, int zone, eDataItemId itemId, TEnum value, 
         Func<TEnum, bool> literalFilter = null,
         Dictionary<int, string> optionsDict = null) where TEnum: struct, IComparable
      {
         // A null filter is replaced by one that keeps every value.
         literalFilter = literalFilter ?? (x => true);
         return new DataItem
         {
            GatewayId = gatewayId,
            Zone = zone,
            ItemId = itemId,
            Kind = eDataItemKind.Enum,
            Value = Convert.ToInt32(value),
            Options = optionsDict != null
               ? optionsDict.Select(x => x.Key).ToList()
               : EnumHelper<TEnum>.Values.Where(x => literalFilter(x)).Select(x => Convert.ToInt32(x)).ToList(),
            OptionTexts = optionsDict != null
               ? optionsDict.Select(x => x.Value).ToList()
               : EnumHelper<TEnum>.NamedValues.Where(x => literalFilter(x.First))
                  .Select(x => x.Second).ToList()
         };
      }

      /// <summary>
      /// Options are 0 and 1, and no OptionTexts are set.
      /// </summary>
      public static DataItem CreateBoolean(string gatewayId, int zone, eDataItemId itemId, bool value)
      {
         return new DataItem
         {
            GatewayId = gatewayId,
            Zone = zone,
            ItemId = itemId,
            Kind = eDataItemKind.Boolean,
            Value = value ? 1 : 0,
            Options = new List<int> {0, 1}
         };
      }
   }
}
