/*
 * Registers a gateway with the server on behalf of the signed-in user. It first ensures
 * authentication with the same remembered-login sign-in used by the geoname adapter, then calls
 * the registration proxy with the current token. A successful registration is followed by a
 * request for the user's plants, and the final result is a success only if both calls succeed.
 * Failures carry a text code and an HTTP-style status, and success always carries 0.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Patterns;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.WiFiConfiguration;
using BrineNex.Mobile.Entities;
using Xamarin.Auth;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Bridge;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration {
    public class GwRegistrationProxyAdapter : IGwRegistrationProxyAdapter {

        /// <summary>
        /// Signs in at most once, with the newest stored login and only when that login is marked
        /// as remembered. It returns the authentication flag as read back from AppState.
        /// </summary>
        private async Task<bool> _EnsureAuthenticated(CancellationToken cancellationToken) {
            // Already authenticated?
            if (!AppState._.AuthToken.Authenticated) {
                // Try to sign in using the most recent remembered login, if any
                var login = Database._.Logins.TryGetMostRecent();
                if (login is null) {
                    return AppState._.AuthToken.Authenticated;
                }
                if (login.RememberMe()) {
                    await AuthService._.SignIn(login.UserName, login.Password, false, cancellationToken);
                }
            }
            return AppState._.AuthToken.Authenticated;
        }

        public async Task<IResultInfo<int>> Register(GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                // Reports missing authentication as 401 so callers can treat it like an HTTP
                // unauthorized response.
                return ResultInfo.Failure<int>("NotAuthenticated", 401);
            }
            var response = await GwRegistrationProxy._.Register(AppState._.AuthToken, request, appId, cancellationToken);
            if (!response.Success) {
                // Passes through the proxy's own status code, so a server rejection such as 409
                // reaches the caller unchanged.
                return ResultInfo.Failure<int>("GwRegistrationFailure", response.StatusCodeAsInt32);
            }
            // At this point if the registration call succeeded we search for user plants just for coherence with the User Flow
            var myPlants = await PlantService._.MyPlants(AppState._.AuthToken, null, cancellationToken);
            if (!myPlants.Success) {
                // It can't be possible to have no plants just after the registration
                return ResultInfo.Failure<int>("No Plants", 400);
            }

            // The integer payload carries no information; callers should rely on Success alone.
            return ResultInfo.Success(0);
        }

        public bool IsInternetReachable() {
            return ConnectivityChecker._.IsInternetReachable();
        }

#region Dependencies
        public readonly Injectable<IGwRegistrationProxy> GwRegistrationProxy = new Injectable<IGwRegistrationProxy>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IConnectivityChecker> ConnectivityChecker = new Injectable<IConnectivityChecker>();
        public readonly Injectable<IPlantService> PlantService = new Injectable<IPlantService>();
#endregion
    }
}
