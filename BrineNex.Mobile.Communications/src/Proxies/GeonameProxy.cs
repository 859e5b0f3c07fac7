/*
 * Builds geoname endpoint requests and hands them to `Factory._.Create`, which sends each as a
 * GET, or a POST for `Resolve`. Each method checks its preconditions with `Check`, where present.
 * It then builds a query string from the culture, and for the GPS methods the coordinates too. It
 * joins the query string onto `geoname/`, a path segment and any id. The returned task comes
 * straight from the execute call and is not awaited here. Cancellation and the auth token pass
 * through unchanged.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class GeonameProxy : ProxyBase, IGeonameProxy
    {
        /// <summary>
        /// Every endpoint path is appended directly after this prefix, so the trailing slash
        /// separates it from the segment.
        /// </summary>
        private const string GeonameRelativeUri = "geoname/";

        public Task<ProxyResult<List<CountryDTO>>> Countries(AuthToken authToken, CultureInfo culture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("150720092957").IsNotNull(authToken)
                .WithId("150723165844").IsNotNull(culture);

            var queryString = QueryStringBuilder()
                .Culture(culture);

            // The query string builder is concatenated into the URI, so whatever it renders
            // follows the path with no separator added here.
            return Factory._.Create<List<CountryDTO>>(GeonameRelativeUri + "countries" + queryString).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<GeonameListDTO>> Admin1Divisions(AuthToken authToken, string countryCode, CultureInfo culture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("150720093035").IsNotNull(authToken)
                .WithId("150720093044").IsNotNullOrEmpty(countryCode, true);

            var queryString = QueryStringBuilder()
                .Culture(culture);

            // The country code is trimmed before insertion: " fr " produces
            // `geoname/admin1Divisions/fr` followed by the culture query string.
            return Factory._.Create<GeonameListDTO>(GeonameRelativeUri + "admin1Divisions/" + countryCode.Trim() + queryString).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<GeonameListDTO>> ChildDivisions(AuthToken authToken, long geonameId, CultureInfo culture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("150720093300").IsNotNull(authToken);

            var queryString = QueryStringBuilder().Culture(culture);

            // The numeric id becomes a path segment, so 42 gives `geoname/childDivisions/42` plus
            // the query string.
            return Factory._.Create<GeonameListDTO>(GeonameRelativeUri + "childDivisions/" + geonameId + queryString).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<GeonameListDTO>> DescendantCities(AuthToken authToken, long geonameId, CultureInfo culture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("150720093314").IsNotNull(authToken);

            var queryString = QueryStringBuilder().Culture(culture);

            // The path shape matches `ChildDivisions`; only the segment name differs.
            return Factory._.Create<GeonameListDTO>(GeonameRelativeUri + "descendantCities/" + geonameId + queryString).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<ResolvedGeonameHierarchyDTO>> Resolve(AuthToken authToken, GoogleMapsDataDTO googleMapsData, CultureInfo culture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("190302141324").IsNotNull(authToken)
                .WithId("190302141328").IsNotNull(googleMapsData)
                .WithId("190304113258").IsNotNull(culture);

            var queryString = QueryStringBuilder().Culture(culture);

            // `googleMapsData` is sent as the request body, while the culture still travels in the
            // query string rather than in the body.
            return Factory._.Create<ResolvedGeonameHierarchyDTO>(GeonameRelativeUri + "resolve" + queryString).ExecutePostAsync<GoogleMapsDataDTO>(authToken, googleMapsData, cancellationToken);
        }

        public Task<ProxyResult<ReverseGeocodingResultDTO>> FromGpsCoords(AuthToken authToken, double latitude, double longitude, CultureInfo culture, CancellationToken cancellationToken)
        {
            // There are no precondition checks here, so every argument goes straight into the
            // query. The order is latitude, longitude, culture.
            var queryString = QueryStringBuilder()
                .Latitude(latitude)
                .Longitude(longitude)
                .Culture(culture);
            return Factory._.Create<ReverseGeocodingResultDTO>(GeonameRelativeUri + "fromGpsCoords" + queryString).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<GeonameHierarchyDTO>> HierarchyFromGpsCoords(AuthToken authToken, double latitude, double longitude, CultureInfo culture, CancellationToken cancellationToken)
        {
            // The query is built exactly as in `FromGpsCoords`; only the endpoint segment and the
            // result type differ.
            var queryString = QueryStringBuilder()
                .Latitude(latitude)
                .Longitude(longitude)
                .Culture(culture);
            return Factory._.Create<GeonameHierarchyDTO>(GeonameRelativeUri + "hierarchyFromGpsCoords" + queryString).ExecuteGetAsync(authToken, cancellationToken);
        }
    }
}
