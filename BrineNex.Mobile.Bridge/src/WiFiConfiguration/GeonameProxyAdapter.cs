/*
 * Gives the Wi-Fi setup flow a country list and place lookups: administrative divisions, child
 * divisions, descendant cities and reverse geocoding from GPS coordinates. Every lookup first
 * awaits _EnsureAuthenticated, which may sign in with the most recently remembered login. If the
 * app is still unauthenticated, the lookup returns a failure without calling the server. Otherwise
 * countries come from CountryCache and all other lookups go to the geoname proxy with the current
 * auth token and the system culture. Dependencies are Injectable fields read through their `_`
 * member at each call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.WiFiConfiguration;
using Xamarin.Auth;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Infrastructure;

using BrineNex.Mobile.Entities.Repos;

using BrineNex.Mobile.Bridge;

namespace BrineNex.Mobile.Bridge.WiFiConfiguration {
    public class GeonameProxyAdapter : IGeonameProxyAdapter {
        /// <summary>
        /// Returns whether the app is authenticated after at most one sign-in attempt. The result
        /// is read back from AppState rather than taken from SignIn, so it reflects whatever state
        /// the auth service leaves behind.
        /// </summary>
        private async Task<bool> _EnsureAuthenticated(CancellationToken cancellationToken) {
            // Already authenticated?
            if (!AppState._.AuthToken.Authenticated) {
                // Try to sign in using the most recent remembered login, if any
                var login = Database._.Logins.TryGetMostRecent();
                if (login is null) {
                    // No stored login exists, so no sign-in is tried and the freshly read state,
                    // unauthenticated just above, is returned.
                    return AppState._.AuthToken.Authenticated;
                }
                // A stored login that is not flagged as remembered is skipped, and the method then
                // reports the still-unauthenticated state.
                if (login.RememberMe()) {
                    await AuthService._.SignIn(login.UserName, login.Password, false, cancellationToken);
                }
            }
            return AppState._.AuthToken.Authenticated;
        }

        /// <summary>
        /// Unlike the other lookups, this one never reads a Success flag from its source. Whatever
        /// CountryCache returns is wrapped as a success once authentication passes.
        /// </summary>
        public async Task<ResultInfo<List<BrineNex.Common.Communications.Models.CountryDTO>>> Countries(CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                // Authentication failures return a failure with no message or code, so callers
                // cannot tell them apart from proxy failures.
                return ResultInfo.Failure<List<BrineNex.Common.Communications.Models.CountryDTO>>();
            }
            var response = await CountryCache._.Countries(cancellationToken);
            return ResultInfo.Success(response);
        }

        /// <summary>
        /// The country code is passed to the proxy as given, with no check for null or empty values
        /// here.
        /// </summary>
        public async Task<ResultInfo<BrineNex.Common.Communications.Models.GeonameListDTO>> Admin1Divisions(string countryCode, CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameListDTO>();
            }
            // Each proxy call uses the token current at this moment, which may be the one set by
            // the sign-in in _EnsureAuthenticated. Results are localized through the system
            // culture.
            var response = await GeonameProxy._.Admin1Divisions(AppState._.AuthToken, countryCode, Environment._.SystemCulture, cancellationToken);
            if (!response.Success) {
                // The proxy's failure details are dropped, and only an empty failure reaches the
                // caller.
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameListDTO>();
            }
            return ResultInfo.Success(response.Result);
        }

        public async Task<ResultInfo<BrineNex.Common.Communications.Models.GeonameListDTO>> ChildDivisions(long geonameId, CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameListDTO>();
            }
            var response = await GeonameProxy._.ChildDivisions(AppState._.AuthToken, geonameId, Environment._.SystemCulture, cancellationToken);
            if (!response.Success) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameListDTO>();
            }
            return ResultInfo.Success(response.Result);
        }

        public async Task<ResultInfo<BrineNex.Common.Communications.Models.GeonameListDTO>> DescendantCities(long geonameId, CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameListDTO>();
            }
            var response = await GeonameProxy._.DescendantCities(AppState._.AuthToken, geonameId, Environment._.SystemCulture, cancellationToken);
            if (!response.Success) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameListDTO>();
            }
            return ResultInfo.Success(response.Result);
        }

        /// <summary>
        /// Latitude and longitude are forwarded without range checks. The DTO returned is a reverse
        /// geocoding result, not a geoname list.
        /// </summary>
        public async Task<ResultInfo<BrineNex.Common.Communications.Models.ReverseGeocodingResultDTO>> FromGpsCoords(double latitude, double longitude, CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.ReverseGeocodingResultDTO>();
            }
            var response = await GeonameProxy._.FromGpsCoords(AppState._.AuthToken, latitude, longitude, Environment._.SystemCulture, cancellationToken);
            if (!response.Success) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.ReverseGeocodingResultDTO>();
            }
            return ResultInfo.Success(response.Result);
        }

        /// <summary>
        /// Follows the same gate-then-proxy path as FromGpsCoords, but asks for the geoname
        /// hierarchy at the coordinates.
        /// </summary>
        public async Task<ResultInfo<BrineNex.Common.Communications.Models.GeonameHierarchyDTO>> HierarchyFromGpsCoords(double latitude, double longitude, CancellationToken cancellationToken) {
            if (!await _EnsureAuthenticated(cancellationToken)) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameHierarchyDTO>();
            }
            var response = await GeonameProxy._.HierarchyFromGpsCoords(AppState._.AuthToken, latitude, longitude, Environment._.SystemCulture, cancellationToken);
            if (!response.Success) {
                return ResultInfo.Failure<BrineNex.Common.Communications.Models.GeonameHierarchyDTO>();
            }
            return ResultInfo.Success(response.Result);
        }

        /// <summary>
        /// Delegates to the connectivity checker with no authentication check, so callers can test
        /// the network before any lookup.
        /// </summary>
        public bool IsInternetReachable() {
            return ConnectivityChecker._.IsInternetReachable();
        }
#region Dependencies
        /// <summary>
        /// Each Injectable holds a dependency that is resolved through `_` when used, so these
        /// fields must be bound before any method runs.
        /// </summary>
        public readonly Injectable<IConnectivityChecker> ConnectivityChecker = new Injectable<IConnectivityChecker>();
        public readonly Injectable<IGeonameProxy> GeonameProxy = new Injectable<IGeonameProxy>();
        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();
        public readonly Injectable<IAuthService> AuthService = new Injectable<IAuthService>();
        public readonly Injectable<IAppEnvironment> Environment = new Injectable<IAppEnvironment>();
        public readonly Injectable<CountryCache> CountryCache = new Injectable<CountryCache>();
#endregion
    }
}
