/*
 * Navigates place names: countries, first-level divisions of a country by code, child divisions
 * and descendant cities of a geonameId, resolution of Google Maps data into a hierarchy, and
 * reverse lookups from latitude and longitude. Every call takes a culture.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IGeonameProxy
    {
        Task<ProxyResult<List<CountryDTO>>> Countries(AuthToken authToken, CultureInfo culture, CancellationToken cancellationToken);
        Task<ProxyResult<GeonameListDTO>> Admin1Divisions(AuthToken authToken, string countryCode, CultureInfo culture, CancellationToken cancellationToken);
        Task<ProxyResult<GeonameListDTO>> ChildDivisions(AuthToken authToken, long geonameId, CultureInfo culture, CancellationToken cancellationToken);
        Task<ProxyResult<GeonameListDTO>> DescendantCities(AuthToken authToken, long geonameId, CultureInfo culture, CancellationToken cancellationToken);
        Task<ProxyResult<ResolvedGeonameHierarchyDTO>> Resolve(AuthToken authToken, GoogleMapsDataDTO googleMapsData, CultureInfo culture, CancellationToken cancellationToken);
        /// <summary>
        /// Both coordinate lookups take the same inputs; this one returns a reverse geocoding
        /// result, the next a geoname hierarchy.
        /// </summary>
        Task<ProxyResult<ReverseGeocodingResultDTO>> FromGpsCoords(AuthToken authToken, double latitude, double longitude, CultureInfo culture, CancellationToken cancellationToken);
        Task<ProxyResult<GeonameHierarchyDTO>> HierarchyFromGpsCoords(AuthToken authToken, double latitude, double longitude, CultureInfo culture, CancellationToken cancellationToken);
    }
}
