/*
 * Holds one immutable country entry: a code, a display name, and flags saying whether the user may
 * enter a city and an address. Equality and hashing use only the code, so two items with the same
 * code but different names are equal. ToString returns the name for display, and the code also
 * serves as the geoname Id.
 */
using System;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
   public class CountryItem : IGeonameItem
   {
      public CountryItem(string code, string name, bool enteringCityEnabled, bool enteringAddressEnabled)
      {
         m_code = code;
         m_name = name;
         m_enteringCityEnabled = enteringCityEnabled;
         m_enteringAddressEnabled = enteringAddressEnabled;
      }

      public string Code
      {
         get { return m_code; }
      }
      public string Name
      {
         get { return m_name; }
      }
      public bool EnteringCityEnabled
      {
         get { return m_enteringCityEnabled; }
      }
      public bool EnteringAddressEnabled
      {
         get { return m_enteringAddressEnabled; }
      }

      public override string ToString()
      {
         return Name;
      }

      public override bool Equals(object obj)
      {
         var item = obj as CountryItem;
         if ( item == null ) return false;
         return m_code.Equals(item.m_code);
      }

      public override int GetHashCode()
      {
         return m_code.GetHashCode();
      }

      /// <summary>
      /// This is an explicit interface implementation, so Id can only be reached through an
      /// IGeonameItem reference and never directly on a CountryItem.
      /// </summary>
      string IGeonameItem.Id
      {
         get { return m_code; }
      }

      private readonly string m_code;
      private readonly string m_name;
      private readonly bool m_enteringCityEnabled;
      private readonly bool m_enteringAddressEnabled;
   }
}
