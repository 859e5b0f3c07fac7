/*
 * Value type for MAC addresses, stored as a lowercase, colon-separated string. Text input must be
 * six hex pairs separated by ':' or '-', and byte input must hold six bytes. Equality, hashing and
 * conversions all work on the stored string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;

namespace UtilsLite.Net
{
   /// <summary>
   /// Value object for representing MAC ADDRESS values.
   /// </summary>
   public class MacAddress
   {
      private readonly String m_macAddr;

      public MacAddress(string macAddr)
      {
         Check.That<PreCondition>()
            .WithId("710102000641")
            .IsNotNull(macAddr);
         Check.That<PreCondition>()
            .WithId("710102000642")
            .IsTrue(Validate(macAddr, trim:true));
         // Example: " AA-bb:CC-dd:EE-ff " passes validation after trimming and is stored as
         // "aa:bb:cc:dd:ee:ff".
         m_macAddr = NormalizeMac(macAddr);
      }

      public MacAddress(IEnumerable<byte> bytes)
      {
         Check.That<PreCondition>()
            .WithId("710102000643")
            .IsNotNull(bytes);
         Check.That<PreCondition>()
            .WithId("710102000644")
            .IsTrue(bytes.Count() == 6);
         // Any spaces in the hex text become colons, to match the string form.
         m_macAddr = bytes.ToHexString(true).ToLower().Replace(' ', ':');
      }

      public static bool Validate(string value)
      {
         return Validate(value, trim:false);
      }

      public static bool Validate(string value, bool trim)
      {
         // Blank input is rejected whatever trim says; trim only controls whether surrounding
         // spaces are removed before matching, so untrimmed padding fails the anchored pattern.
         if (value.IsNullOrBlank(trim: true))
         {
            return false;
         }
         if (trim)
         {
            value = value.Trim();
         }
         // The pattern is anchored, so the whole string must match, and ':'
         // and '-' may be mixed.
         return ms_macRegex.IsMatch(value.ToLower());
      }

      private static readonly Regex ms_macRegex =
            new Regex("\\A[0-9a-f][0-9a-f][:-][0-9a-f][0-9a-f][:-][0-9a-f][0-9a-f][:-][0-9a-f][0-9a-f][:-][0-9a-f][0-9a-f][:-][0-9a-f][0-9a-f]\\z");

      public static String NormalizeMac(string macAddr)
      {
         if (macAddr == null)
         {
            return null;
         }
         return macAddr.Trim().Replace('-', ':').ToLower();
      }

      public IEnumerable<byte> ToBytes()
      {
         // Strips the colons and parses the remaining hex digits back into bytes.
         return m_macAddr.Replace(":", String.Empty).FromHexString();
      }

      public override bool Equals(object obj)
      {
         return this.Equals(obj as MacAddress);
      }

      public bool Equals(MacAddress other)
      {
         if ((object)other == null)
         {
            return false;
         }
         if ((object)this == (object)other)
         {
            return true;
         }
         // Stored values are already lowercase, so this ignore-case comparison agrees with the
         // case-sensitive GetHashCode.
         return string.Equals(m_macAddr, other.m_macAddr, StringComparison.OrdinalIgnoreCase);
      }

      public override int GetHashCode()
      {
         return m_macAddr.GetHashCode();
      }

      public override string ToString()
      {
         return m_macAddr;
      }

      public static implicit operator String(MacAddress source)
      {
         if (source == null)
         {
            return null;
         }
         return source.m_macAddr;
      }

      public static implicit operator MacAddress(String source)
      {
         if (source == null)
         {
            return null;
         }
         // An invalid string fails the constructor's preconditions rather than yielding null; only
         // null converts to null.
         return new MacAddress(source);
      }

      public static bool operator ==(MacAddress first, MacAddress second)
      {
         // The casts to object force a reference comparison and avoid recursing into this
         // operator; two nulls compare equal, while a single null does not.
         if ((object)first == (object)second)
         {
            return true;
         }
         if ((object)first == null)
         {
            return false;
         }
         if ((object)second == null)
         {
            return false;
         }
         return first.Equals(second);
      }

      public static bool operator !=(MacAddress first, MacAddress second)
      {
         // This parses as (first == second) == false, so it is the exact negation of ==.
         return first == second == false;
      }
   }
}
