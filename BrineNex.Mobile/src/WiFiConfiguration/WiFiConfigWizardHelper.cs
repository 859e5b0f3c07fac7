/*
 * Builds the WizardContext that the Wi-Fi configuration wizard reads. It holds platform facts,
 * read/write URLs from app settings, and geolocation and permission checks kept as callbacks. When
 * the most recent login has remember-me set, it also holds the user's identity, local gateway
 * serials and country map bounds. Dependencies are reached through each Injectable field's `@_`
 * member. MyPlants asks the plant service for the user's gateway serials with a 20-second timeout,
 * returns null on any failure, and is handed to the context as a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Infrastructure;
using BrineNex.Mobile.WiFiConfiguration.Wizards;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Droid.RuntimePermissions;
using UtilsLite.Patterns;
using UtilsLite.Wizards;
using UtilsLite.Extensions;
using static BrineNex.Mobile.WiFiConfiguration.Wizards.WizardContextHelper;
using App = Android.App.Application;

namespace BrineNex.Mobile.WiFiConfiguration
{
    public class WiFiConfigWizardHelper
    {
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<GeolocationManager> GeolocationManager = new Injectable<GeolocationManager>();
        public readonly Injectable<IWiFiConfigSettings> WiFiConfigSettings = new Injectable<IWiFiConfigSettings>();
        public readonly Injectable<GooglePlayServicesHelper> GooglePlayServicesHelper = new Injectable<GooglePlayServicesHelper>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();

        #region Misc

        public WizardContext CreateContext()
        {
            // Read once, before the context is built; a null login falls through to the anonymous
            // branch below.
            var login = Database.@_.Logins.TryGetMostRecent();

            var wzContext = new WizardContext().Let(c =>
            {
                var isGooglePlayServicesAvailable = GooglePlayServicesHelper.@_.IsGooglePlayServicesAvailable();

                c.IsGoogleApiPresent(isGooglePlayServicesAvailable);
                c.MobileOperatingSystem(eMobileOperatingSystemDTO.Android);
                c.RemoteGwThermoAccessPointSsid(WiFiConfigSettings.@_.RemoteGwThermoAccessPointSsid);
                c.WiFiConfigReadUrl(AppSettings.@_.WiFiConfigReadUrl(AppState.@_.AppOptions));
                c.WiFiConfigWriteUrl(AppSettings.@_.WiFiConfigWriteUrl(AppState.@_.AppOptions));
                c.AppId("com.calvidex.syvononet");
                c.AndroidApiLevel((int)Build.VERSION.SdkInt);
                // These are lambdas, so the checks run when the wizard calls them and reflect
                // later changes to location or permissions.
                c.IsGeolocationActive(() => GeolocationManager.@_.IsGeolocationActive());
                c.AccessFineLocationPermissionsGranted(() => RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(App.Context));

                // The scan-permission check reuses the fine-location check and is only set when
                // the context reports Marshmallow or above.
                if (c.IsAndroidMarshmallowOrAbove())
                {
                    c.WiFiScanPermissionsGranted(() => RuntimePermissionsHelper.HasAccessFineLocationRuntimePermissions(App.Context));
                }


                if (login != null && login.RememberMe())
                {
                    // Options are removed from the stored user name before it goes into the
                    // context.
                    var userName = AppOptions.StripOptionsFromUser(login.UserName);

                    c.UserName(userName);
                    c.UserDisplayName(login.UserDisplayName());
                    c.CountryCode(login.CountryCode);
                    // Takes serials of locally stored plants, skipping those owned by the
                    // "__NOBODY__" marker; if All() returns null, an empty list is used.
                    c.MySerials(Database.@_.Plants.All()?.Where(x => x.Owner != "__NOBODY__").Select(x => x.GatewaySerial) ?? new List<string>());
                    // Passes the MyPlants method itself, so the remote call runs only when the
                    // wizard invokes it.
                    WizardContextHelper.MyPlants(c, MyPlants);

                    var cnt = login.CountryBounds;
                    if (cnt != null)
                    {
                        c.MapCountryBounds(new MapCameraBounds
                        {
                            NeLatitude = cnt.NeLatitude,
                            NeLongitude = cnt.NeLongitude,
                            SwLatitude = cnt.SwLatitude,
                            SwLongitude = cnt.SwLongitude,
                        });

                        // The marker is a circle of radius 100 at the country's marker
                        // coordinates.
                        c.MapCountryMarker(new MapCircle
                        {
                            Latitude = cnt.MarkerLatitude,
                            Longitude = cnt.MarkerLongitude,
                            Radius = 100
                        });
                    }
                }
                else
                {
                    // Without a remembered login the identity fields are set to null explicitly,
                    // and no serials, plants or map bounds are set.
                    c.UserName(null);
                    c.UserDisplayName(null);
                    c.CountryCode(null);
                }
            });

            // Freeze is called only after every value is set, and its result is cast back to
            // WizardContext.
            return (WizardContext)wzContext.Freeze();
        }

        public async Task<List<string>> MyPlants()
        {
            // Any exception, including cancellation when the 20 seconds run out, gives null rather
            // than reaching the caller.
            try
            {
                // The token source cancels after 20 seconds; null is passed as the second
                // argument.
                var myPlantsResp = await PlantService.@_.MyPlants(AppState.@_.AuthToken, null,
                    new CancellationTokenSource(TimeSpan.FromSeconds(20)).Token);

                // A failed response gives null, not an empty list, so callers can tell failure
                // apart from having no plants.
                if (!myPlantsResp.Success)
                {
                    return null;
                }

                // A null Result also gives null.
                var myPlants = myPlantsResp.Result?.Select(x => x.GatewaySerial)?.ToList();
                return myPlants;
            }
            catch (Exception)
            {
                // We shouldn't go out in any case
                return null;
            }
        }

        #endregion
    }
}
