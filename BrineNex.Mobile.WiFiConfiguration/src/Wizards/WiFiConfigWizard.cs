/*
 * Builds the Wi-Fi configuration wizard and keeps it in static properties that other code reads.
 * Create picks the first step. In the old configuration flow it branches by mobile operating
 * system into platform-specific start-step selection. Otherwise it starts at reading the
 * instructions when reconfiguring, or at adding a product. Each call replaces Current, records
 * whether the old flow is used and resets RewindRequired to false.
 */
using System;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Wizards;

namespace BrineNex.Mobile.WiFiConfiguration.Wizards
{
   public static class WiFiConfigWizard
   {
      public static Wizard Current { get; set; }
      public static bool RewindRequired { get; set; }
      public static bool UseOldConfiguration { get; private set; }

      /// <summary>
      /// Picks the Android first step. A remote gateway thermostat goes straight to choosing a
      /// network. On API level 23 or above, scanning starts only when both the permission and the
      /// geolocation callbacks return true; callbacks left unset return false, so the wizard asks
      /// for permissions.
      /// </summary>
      private static IWizStep _DroidStartStep(Func<WizardContext> contextFactory)
      {
         var context = contextFactory();
         IWizStep result;
         
         if ( context.IsRemoteGwThermo(true) )
         {
            result = new ChooseWiFiNetworkStep();
         }
         else
         if ( context.IsAndroidMarshmallowOrAbove() )
         {
            var wiFiScanPermissionsGranted = context.WiFiScanPermissionsGranted() ;
            var isGeolocationActive = context.IsGeolocationActive();
            // Both delegates are called here, so they report device state as it is when the start
            // step is built.
            if ( wiFiScanPermissionsGranted() && isGeolocationActive() )
            {
               result = new SearchWiFiAccessPointStep();
            }
            else
            {
               result = new AskWiFiScanRuntimePermissionsStep();
            }
            
         }
         else
         {
            result = new SearchWiFiAccessPointStep();
         }

         return result;
      }

      /// <summary>
      /// Check order matters. The remote gateway case comes first, and if both the
      /// DontSupportHomeKit and HomeKitOnly flags are true, the no-HomeKit step wins.
      /// </summary>
      private static IWizStep _AppleStartStep(Func<WizardContext> contextFactory)
      {
         var context = contextFactory();

         // Unlike on Android, the remote gateway test here asks the injected Wi-Fi manager about
         // the SSID, not the context.
         var isRemoteGwThermo = ms_wiFiManager.Value.IsRemoteGwThermoSsid();
         var dontSupportHomekit = context.DontSupportHomeKit();
         var homekitOnly = context.HomeKitOnly();
         
         IWizStep result;
         
         if ( isRemoteGwThermo )
         {
            result = new ChooseWiFiNetworkStep();
         }
         else
         if ( dontSupportHomekit )
         {
            result = new ConnectApplePhoneToWiFiAccessPointStep();
         }
         else
         if ( homekitOnly )
         {
            result = new ConnectToHomeKitAccessoryStep();
         }
         else
         {
            result = new AskHomeKitCompatibleGatewayStep();
         }

         return result;
      }

      public static void Create(Func<WizardContext> contextFactory, bool useOldConfiguration, bool reconfigureWifi)
      {
         // contextFactory must be non-null, and it is checked before it is first invoked.
         Check.That<PreCondition>().WithId("170423204027").IsNotNull(contextFactory);

         var context = contextFactory();
         // A fake Wi-Fi manager, if injected, is cleared before each new wizard is built.
         var fakeWiFiManager = ms_wiFiManager.Value as IFakeWiFiManager;
         fakeWiFiManager?.Clear();

         UseOldConfiguration = useOldConfiguration;

         // useOldConfiguration takes precedence over reconfigureWifi when both are true.
         if ( useOldConfiguration )
         {
            // An unset or unparsable operating system reads as Invalid, which falls into the Apple
            // branch.
            var isAndroid = context.MobileOperatingSystem() == BrineNex.Common.Communications.Models.eMobileOperatingSystemDTO.Android;
            if ( isAndroid )
            {
               // The Android choice sits inside the factory lambda, so it is made again whenever
               // the wizard calls the factory.
               Current = new Wizard(() => _DroidStartStep(contextFactory), contextFactory);
            }
            else
            {
               var startStep = _AppleStartStep(contextFactory);
               // The Apple step is chosen once, and the lambda returns that same instance on every
               // call.
               Current = new Wizard(() => startStep, contextFactory);
            }
         }
         else
         if ( reconfigureWifi )
         {
            Current = new Wizard(() => new ReadInstructionsStep(), contextFactory);
         }
         else
         {
            Current = new Wizard(() => new AddProductStep(), contextFactory);
         }

         RewindRequired = false;
      }

      /// <summary>
      /// The shared injectable Wi-Fi manager is used by both the Apple start-step choice and
      /// Create.
      /// </summary>
      private static readonly Injectable<IWiFiManager> ms_wiFiManager = new Injectable<IWiFiManager>();
   }
}
