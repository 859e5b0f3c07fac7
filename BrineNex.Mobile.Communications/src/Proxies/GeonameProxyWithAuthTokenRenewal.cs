/*
 * Wraps another geoname proxy and forwards every lookup to it unchanged: countries, first-level
 * and child divisions, descendant cities, resolving map data, and reverse geocoding from GPS
 * coordinates. Each method makes the inner call and checks its status code. On HTTP 405
 * (MethodNotAllowed) it asks the token to renew through the base class's RenewalService, and if
 * renewal succeeds it repeats the same inner call once. The second result is returned whatever its
 * status, so a call never triggers more than one renewal and one retry. No state is kept between
 * calls apart from the wrapped proxy.
 */
using BrineNex.Mobile.Entities;
using JetBrains.Annotations;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace BrineNex.Mobile.Communications.Proxies
{
  /// <summary>
  /// Decorator for `GeonameProxy`. This class handles the automatic refresh of a given auth token, in case it's 
  /// found expired.
  /// </summary>
  public class GeonameProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase,
                                                  IGeonameProxy
  {
    #region Data
    /// <summary>
    /// The wrapped proxy that does the actual requests; every public method delegates to it, at
    /// most twice per call.
    /// </summary>
    private readonly IGeonameProxy m_geonameProxy;
    #endregion

    #region Constructors
    /// <summary>
    /// The precondition check runs before assignment, so a decorator is never built around a null
    /// inner proxy.
    /// </summary>
    public GeonameProxyWithAuthTokenRenewal([NotNull] IGeonameProxy geonameProxy) {
      Check.That<PreCondition>().WithId("151028102843").IsNotNull(geonameProxy);

      m_geonameProxy = geonameProxy;
    }
    #endregion

    /// <summary>
    /// The first call uses the token as given, so a valid token costs a single request. For
    /// example, a 405 followed by a successful renewal gives two inner calls, and the second result
    /// is returned. A 405 followed by a failed renewal returns the first result.
    /// </summary>
    async public Task<ProxyResult<List<CountryDTO>>> Countries([NotNull]    AuthToken         authToken,
                                                               [CanBeNull]  CultureInfo       culture,
                                                                            CancellationToken cancellationToken)
    {

      var result = await m_geonameProxy.Countries(authToken, culture, cancellationToken);

      // Only 405 starts a renewal; any other status, whether success or error, goes straight back
      // to the caller.
      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        // The retry passes the same authToken object that was handed to TryRenewAsync. The
        // cancellation token goes to both the renewal and the retry, so cancelling also stops the
        // second attempt.
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.Countries(authToken, culture, cancellationToken);
      }

      // Either the first result or the retried one, never a merge of the two.
      return result;
    }

     /// <summary>
     /// Same renew-and-retry-once pattern, with the country code passed unchanged to both attempts.
     /// </summary>
     async public Task<ProxyResult<GeonameListDTO>> Admin1Divisions([NotNull]    AuthToken         authToken,
                                                                    [NotNull]    string            countryCode,
                                                                    [CanBeNull]  CultureInfo       culture,
                                                                                 CancellationToken cancellationToken)
    {
      var result = await m_geonameProxy.Admin1Divisions(authToken, countryCode, culture, cancellationToken);

      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.Admin1Divisions(authToken, countryCode, culture, cancellationToken);
      }

      return result;
    }

    /// <summary>
    /// The geoname id is forwarded as is; no range check is done here, so validation is left to the
    /// inner proxy.
    /// </summary>
    async public Task<ProxyResult<GeonameListDTO>> ChildDivisions([NotNull]    AuthToken         authToken,
                                                                               long              geonameId,
                                                                  [CanBeNull]  CultureInfo       culture,
                                                                               CancellationToken cancellationToken)
    {
      var result = await m_geonameProxy.ChildDivisions(authToken, geonameId, culture, cancellationToken);

      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.ChildDivisions(authToken, geonameId, culture, cancellationToken);
      }

      return result;
    }


    /// <summary>
    /// Same pattern; a second 405 after renewal is returned to the caller, not retried again.
    /// </summary>
    async public Task<ProxyResult<GeonameListDTO>> DescendantCities([NotNull]    AuthToken         authToken,
                                                                                 long              geonameId,
                                                                    [CanBeNull]  CultureInfo       culture,
                                                                                 CancellationToken cancellationToken)
    {
      var result = await m_geonameProxy.DescendantCities(authToken, geonameId, culture, cancellationToken);

      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.DescendantCities(authToken, geonameId, culture, cancellationToken);
      }

      return result;
    }

    /// <summary>
    /// Unlike the other methods, culture is annotated NotNull here; the value is forwarded without
    /// being checked.
    /// </summary>
    async public Task<ProxyResult<ResolvedGeonameHierarchyDTO>>
                                                                    Resolve(
                                                                            [NotNull]  AuthToken              authToken,
                                                                            [NotNull]  GoogleMapsDataDTO      googleMapsData,
                                                                            [NotNull]  CultureInfo            culture,
                                                                                       CancellationToken      cancellationToken)
    {
      // The Google Maps data object is passed by reference to both attempts, so the retry sees the
      // same instance.
      var result = await m_geonameProxy.Resolve(authToken, googleMapsData, culture, cancellationToken);

      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.Resolve(authToken, googleMapsData, culture, cancellationToken);
      }

      return result;
    }



    /// <summary>
    /// Culture carries no nullability annotation here and is forwarded unchanged; latitude and
    /// longitude are passed through without range checks.
    /// </summary>
    async public Task<ProxyResult<ReverseGeocodingResultDTO>> FromGpsCoords([NotNull]         AuthToken           authToken,
                                                                                              double              latitude,
                                                                                              double              longitude,
                                                                                              CultureInfo         culture,
                                                                                              CancellationToken   cancellationToken)
    {
      var result = await m_geonameProxy.FromGpsCoords(authToken, latitude, longitude, culture, cancellationToken);

      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.FromGpsCoords(authToken, latitude, longitude, culture, cancellationToken);
      }

      return result;
    }

    async public Task<ProxyResult<GeonameHierarchyDTO>> HierarchyFromGpsCoords([NotNull]         AuthToken           authToken,
                                                                                              double              latitude,
                                                                                              double              longitude,
                                                                                [CanBeNull]   CultureInfo         culture,
                                                                                              CancellationToken   cancellationToken)
    {
      // Same single renewal and retry as the other lookups, returning a hierarchy result rather
      // than a reverse-geocoding one.
      var result = await m_geonameProxy.HierarchyFromGpsCoords(authToken, latitude, longitude, culture, cancellationToken);

      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed) {
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
          result = await m_geonameProxy.HierarchyFromGpsCoords(authToken, latitude, longitude, culture, cancellationToken);
      }

      // Reached with the first result when the status was not 405 or renewal failed, otherwise
      // with the retry's result.
      return result;
    }

  }
}
