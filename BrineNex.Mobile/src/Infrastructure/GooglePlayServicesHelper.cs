/*
 * Reports whether Google Play Services can be used, logging the reason when they can't. It honours
 * an app option that forces them to look unavailable. A small extension also resolves a
 * LazyInjectable after checking that it is not null.
 */
using Android.App;
using Android.Gms.Common;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class GooglePlayServicesHelper : DiagnosableObject
    {
        public bool IsGooglePlayServicesAvailable()
        {
            var appState = m_appState.Value;
            // The app option returns before the system check, so no availability warning is logged
            // in that case.
            if (appState.AppOptions.ForceGooglePlayServicesUnavailable)
            {
                return false;
            }

            var googleApiAvailability = GoogleApiAvailability.Instance;
            var errorCode = googleApiAvailability.IsGooglePlayServicesAvailable(Application.Context);
            if (ConnectionResult.Success != errorCode)
            {
                // User-resolvable errors log the library's own error text, and any other error is
                // logged as an unsupported device; both return false.
                if (googleApiAvailability.IsUserResolvableError(errorCode))
                {
                    var message = googleApiAvailability.GetErrorString(errorCode);
                    Logger.WriteWarning("Google Play Services is unavailable. Reason: " + message);
                }
                else
                {
                    Logger.WriteWarning("Google Play Services is unavailable. Reason: this device is not supported");
                }

                return false;
            }
            
            Logger.WriteInfo("Google Play Services is available");
            return true;
        }

        readonly LazyInjectable<Core.ReadOnlyAppState> m_appState = new LazyInjectable<Core.ReadOnlyAppState>();
    }

    public static class LazyInjectableHelper
    {
        public static T Resolve<T>(this LazyInjectable<T> self)
        {
            // A null reference fails this precondition check instead of failing on the Value
            // access.
            UtilsLite.Diagnostics.Check.That<PreCondition>().WithId("191015122517").IsNotNull(self);

            return self.Value;
        }
    }
}
