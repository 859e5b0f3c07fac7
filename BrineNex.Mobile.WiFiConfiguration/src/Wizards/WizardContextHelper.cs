/*
 * Gives typed read and write access to values kept in a WizardContext under private string keys.
 * Each pair of same-named extension methods reads and writes one slot through the context indexer.
 * Getters turn missing values into defaults: null strings, an Invalid operating system, API level
 * -1, false flags, callbacks that return false, an empty serial list, and a plants provider whose
 * task yields null. Some slots hold delegates instead of values, so callers get the device state
 * such as permissions or geolocation at the moment they invoke them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Extensions;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
   public static class WizardContextHelper
   {
      public static bool Authenticated(this WizardContext self)
      {
         // Counts as authenticated only when the stored user name is non-null and not blank
         // according to IsNullOrBlank(true).
         return !self.UserName().IsNullOrBlank(true);
      }
      public static string UserName(this WizardContext self)
      {
         // A missing slot gives null, and any other stored object comes back through its ToString.
         return self[k_userName]?.ToString();
      }
      public static void UserName(this WizardContext self, string value)
      {
         self[k_userName] = value;
      }
      public static string CountryCode(this WizardContext self)
      {
         return self[k_countryCode]?.ToString();
      }
      public static void CountryCode(this WizardContext self, string value)
      {
         self[k_countryCode] = value;
      }
      public static string UserDisplayName(this WizardContext self)
      {
         return self[k_userDisplayName]?.ToString();
      }
      public static void UserDisplayName(this WizardContext self, string value)
      {
         self[k_userDisplayName] = value;
      }
      public static string WiFiConfigReadUrl(this WizardContext self)
      {
         return self[k_wiFiConfigReadUrl]?.ToString();
      }
      public static void WiFiConfigReadUrl(this WizardContext self, string value)
      {
         self[k_wiFiConfigReadUrl] = value;
      }
      public static string WiFiConfigWriteUrl(this WizardContext self)
      {
         return self[k_wiFiConfigWriteUrl]?.ToString();
      }
      public static void WiFiConfigWriteUrl(this WizardContext self, string value)
      {
         self[k_wiFiConfigWriteUrl] = value;
      }
      public static string RemoteGwThermoExternalAccessoryIdentifier(this WizardContext self)
      {
         return self[k_remoteGwThermoExternalAccessoryIdentifier]?.ToString();
      }
      public static void RemoteGwThermoExternalAccessoryIdentifier(this WizardContext self, string value)
      {
         self[k_remoteGwThermoExternalAccessoryIdentifier] = value;
      }
      public static string RemoteGwThermoAccessPointSsid(this WizardContext self)
      {
         return self[k_remoteGwThermoAccessPointSsid]?.ToString();
      }
      public static void RemoteGwThermoAccessPointSsid(this WizardContext self, string value)
      {
         self[k_remoteGwThermoAccessPointSsid] = value;
      }
      public static eMobileOperatingSystemDTO MobileOperatingSystem(this WizardContext self)
      {
         var value = self[k_mobileOperatingSystem];
         // A missing value gives Invalid; otherwise the stored text goes through ParseOrInvalid.
         eMobileOperatingSystemDTO result = value == null
            ? EnumHelper<eMobileOperatingSystemDTO>.Invalid
            : EnumHelper<eMobileOperatingSystemDTO>.ParseOrInvalid(value.ToString());
         return result;
      }
      public static void MobileOperatingSystem(this WizardContext self, eMobileOperatingSystemDTO value)
      {
         // Stores the enum's name as a string, for example Android becomes "Android", which the
         // getter parses back.
         self[k_mobileOperatingSystem] = value.ToString();
      }
      public static int AndroidApiLevel(this WizardContext self)
      {
         var value = self[k_androidApiLevel];
         // Unset reads as -1, so every version test fails; for example -1 >= 23 is false. A stored
         // value that is not a boxed int would make the cast throw.
         return value == null ? -1 : (int)value;
      }
      public static void AndroidApiLevel(this WizardContext self, int value)
      {
         self[k_androidApiLevel] = value;
      }
      public static bool IsAndroidMarshmallowOrAbove(this WizardContext self)
      {
         // For example, API level 23 or 24 gives true, and 22 gives false.
         var result = self.AndroidApiLevel() >= k_androidMarshmallow;
         return result;
      }
      public static bool IsAndroidPieOrAbove(this WizardContext self)
      {
         // For example, API level 28 gives true, and 27 gives false.
         var result = self.AndroidApiLevel() >= k_androidPie;
         return result;
      }
      public static Func<bool> IsGeolocationActive(this WizardContext self)
      {
         var value = self[k_isGeolocationActive];
         // Returns a delegate, not a bool, so callers must invoke it to read the current state.
         return value == null ? (() => false) : (Func<bool>)value;
      }
      /// <summary>
      /// Fallback for MyPlants: a task whose result is a null list, not an empty one, so callers
      /// must check the result for null.
      /// </summary>
      private static Task<List<string>> Null()
      {
         return TaskEx.FromResult((List<string>)null);
      }
      public static Func<Task<List<string>>> MyPlants(this WizardContext self)
      {
         var value = self[k_myPlants];
         if ( value == null )
         {
            return new Func<Task<List<string>>>(Null);
         }
         // Direct cast: any other delegate type stored under this key throws here.
         Func<Task<List<string>>> result = (Func<Task<List<string>>>)value;
         return result;
      }
      public static void MyPlants(this WizardContext self, Func<Task<List<string>>> func)
      {
         self[k_myPlants] = func;
      }
      public static void IsGeolocationActive(this WizardContext self, Func<bool> value)
      {
         self[k_isGeolocationActive] = value;
      }
      public static bool IsGoogleApiPresent(this WizardContext self)
      {
         var value = self[k_isGoogleApiPresent];
         // An unset flag reads as false; a set one is unboxed to bool.
         return value != null && (bool)value;
      }
      public static void IsGoogleApiPresent(this WizardContext self, bool value)
      {
         self[k_isGoogleApiPresent] = value;
      }
      public static Func<bool> WiFiScanPermissionsGranted(this WizardContext self)
      {
         var value = self[k_wiFiScanPermissionsGranted];
         return value == null ? (() => false) : (Func<bool>)value;
      }
      public static void WiFiScanPermissionsGranted(this WizardContext self, Func<bool> value)
      {
         self[k_wiFiScanPermissionsGranted] = value;
      }
      public static bool IsAndroid(this WizardContext self)
      {
         // Goes through the parsed operating system, so an unset or Invalid value gives false.
         var result = self.MobileOperatingSystem() == eMobileOperatingSystemDTO.Android;
         return result;
      }
      public static string AppId(this WizardContext self)
      {
         return self[k_appId]?.ToString();
      }
      public static void AppId(this WizardContext self, string value)
      {
         self[k_appId] = value;
      }
      public static IEnumerable<string> MySerials(this WizardContext self)
      {
         // Never returns null. A missing value, or one that is not a string sequence, falls back
         // to the shared empty list.
         return self[k_mySerials] as IEnumerable<string> ?? EmptyList<string>.Instance;
      }
      public static void MySerials(this WizardContext self, IEnumerable<string> value)
      {
         // ToArray copies the sequence, so later changes to the caller's collection don't reach
         // the stored value. A null argument stores null, which the getter reads back as empty.
         self[k_mySerials] = value?.ToArray().AsReadOnly();
      }
      /// <summary>
      /// Android API levels compared against AndroidApiLevel in the version checks above.
      /// </summary>
      private const int k_androidMarshmallow = 23;
      private const int k_androidPie = 28;

      /// <summary>
      /// Each key names one context slot. The getter and setter of a pair must use the same
      /// constant, or reads will never see writes.
      /// </summary>
      private const string k_isGoogleApiPresent = "isGoogleApiPresent";
      private const string k_isGeolocationActive = "isGeolocationActive";
      private const string k_wiFiScanPermissionsGranted = "wiFiScanPermissionsGranted";
      private const string k_androidApiLevel = "androidApiLevel";
      private const string k_mySerials = "mySerials";
      private const string k_wiFiConfigReadUrl = "wiFiConfigReadUrl";
      private const string k_wiFiConfigWriteUrl = "wiFiConfigWriteUrl";
      private const string k_mobileOperatingSystem = "mobileOperatingSystem";
      private const string k_userName = "userName";
      private const string k_userDisplayName = "userDisplayName";
      private const string k_remoteGwThermoAccessPointSsid = "remoteGwThermoAccessPointSsid";
      private const string k_remoteGwThermoExternalAccessoryIdentifier = "remoteGwThermoExternalAccessoryIdentifier";
      private const string k_appId = "appId";
      private const string k_countryCode = "countryCode";
      private const string k_dontSupportHomekit = "dontSupportHomekit";
      private const string k_homekitOnly = "homekitOnly";
      private const string k_mapCountryBounds = "mapCountryBounds";
      private const string k_mapCountryMarker = "mapCountryMarker";
      private const string k_accessFineLocationPermissionsGranted = "accessFineLocationPermissionsGranted";
      private const string k_myPlants = "myPlants";

      /// <summary>
      /// HomeKit flags are read by the Apple start-step choice, where DontSupportHomeKit is tested
      /// before HomeKitOnly.
      /// </summary>
      public static bool DontSupportHomeKit(this WizardContext self)
      {
         var value = self[k_dontSupportHomekit];
         return value != null && (bool)value;
      }

      public static void DontSupportHomeKit(this WizardContext self, bool value)
      {
         self[k_dontSupportHomekit] = value;
      }

      public static bool HomeKitOnly(this WizardContext self)
      {
         var value = self[k_homekitOnly];
         return value != null && (bool)value;
      }

      public static void HomeKitOnly(this WizardContext self, bool value)
      {
         self[k_homekitOnly] = value;
      }

      public static MapCameraBounds MapCountryBounds(this WizardContext self)
      {
         // The as cast makes a missing or wrong-typed value give null instead of throwing, unlike
         // the direct casts used for flags and delegates.
         return self[k_mapCountryBounds] as MapCameraBounds;
      }

      public static void MapCountryBounds(this WizardContext self, MapCameraBounds value)
      {
         self[k_mapCountryBounds] = value;
      }

      public static MapCircle MapCountryMarker(this WizardContext self)
      {
         return self[k_mapCountryMarker] as MapCircle;
      }

      public static void MapCountryMarker(this WizardContext self, MapCircle value)
      {
         self[k_mapCountryMarker] = value;
      }

      public static Func<bool> AccessFineLocationPermissionsGranted(this WizardContext self)
      {
         var value = self[k_accessFineLocationPermissionsGranted];
         // Same pattern as the other permission callbacks: unset gives a delegate that always
         // returns false.
         return value == null ? (() => false) : (Func<bool>)value;
      }

      public static void AccessFineLocationPermissionsGranted(this WizardContext self, Func<bool> value)
      {
         self[k_accessFineLocationPermissionsGranted] = value;
      }
   }
}
