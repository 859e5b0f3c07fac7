/*
 * Stores one bus fault entry per gateway, timestamp, fault index and multiplicity, and each setter
 * of those four rebuilds Key, the primary key. Shim builds a placeholder entry meaning that no
 * errors are available. IsShim recognizes that placeholder by its minimum-value index and
 * multiplicity and by its marker fault code. Validate performs no checks.
 */
using System;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Entities
{
   public class BusError: IEntity, IValidatable
   {
      /// <summary>
      /// Stored in both FaultCode and ErrorDescription of a shim; IsShim tests FaultCode against
      /// it.
      /// </summary>
      const string k_shimFaultCode = "__SHIM__";

      private string m_gatewayId;
      private DateTime m_utcTimestamp;
      private int m_faultIndex;
      private int m_multiplicity;

      public string Key { get; set; }

      private void _UpdateKey()
      {
         Key = MakeKey(GatewayId, UtcTimestamp, FaultIndex, Multiplicity);
      }

      /// <summary>
      /// The gateway is trimmed and null treated as empty. Example: ("gw", a timestamp of 500
      /// ticks, 3, 1) gives "gw|500|3|1".
      /// </summary>
      public static string MakeKey(string gatewayId, DateTime utcTimestamp, int faultIndex, int multiplicity)
      {
         return (gatewayId ?? string.Empty).Trim() + "|" + utcTimestamp.Ticks + "|" + faultIndex + "|" + multiplicity;
      }

      public void Validate()
      {
      }

      #region IEntity members

      public DateTime LastUpdate { get; set; }

      #endregion

      public string GatewayId
      {
         get { return m_gatewayId; }
         set
         {
            m_gatewayId = value;
            _UpdateKey();
         }
      }

      public DateTime UtcTimestamp
      {
         get { return m_utcTimestamp; }
         set
         {
            m_utcTimestamp = value;
            _UpdateKey();
         }
      }

      public int FaultIndex
      {
         get { return m_faultIndex; }
         set
         {
            m_faultIndex = value;
            _UpdateKey();
         }
      }

      public int Multiplicity
      {
         get { return m_multiplicity; }
         set
         {
            m_multiplicity = value;
            _UpdateKey();
         }
      }
      public string FaultCode { get; set; }
      public int Priority { get; set; }
      public string ErrorDescription { get; set; }
      public bool IsResettable { get; set; }
      public bool IsBlocking { get; set; }

      #region IEntity members

      object IEntity.PrimaryKey
      {
         get { return Key; }
      }

      #endregion

      /// <summary>
      /// Returns a Shim object that represents the fact that there are no available errors at the moment.
      /// </summary>
      /// <param name="gatewayId">Gateway ID</param>
      public static BusError Shim(string gatewayId)
      {
         // The gatewayId must be non-blank after trimming, so that the shim's key has a gateway
         // part.
         Check.That<PreCondition>().WithId("191217095947").IsNotNullOrEmpty(gatewayId, trim: true);
         // A FaultIndex and Multiplicity of int.MinValue make the key end with
         // "|-2147483648|-2147483648". Each setter rebuilds Key, so after the initializer the Key
         // reflects all four key values.
         return new BusError
         {
            FaultIndex = int.MinValue,
            Multiplicity = int.MinValue,
            FaultCode = k_shimFaultCode,
            ErrorDescription = k_shimFaultCode,
            UtcTimestamp = DateTimeConverter.DefaultReference, // Fake Utc timestamp
            GatewayId = gatewayId,
            IsBlocking = false,
            IsResettable = false,
            Priority = int.MaxValue
         };
      }

      /// <summary>
      /// All three conditions must hold, so a real entry that uses int.MinValue for index and
      /// multiplicity is still not a shim unless its FaultCode is the marker.
      /// </summary>
      public bool IsShim()
      {
         return (FaultIndex == int.MinValue)
            && (Multiplicity == int.MinValue)
            && (FaultCode == k_shimFaultCode);
      }
   }
}
