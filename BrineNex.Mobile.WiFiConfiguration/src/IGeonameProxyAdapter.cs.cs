/*
 * Wraps geographic lookups that each take a cancellation token and return a ResultInfo. They cover
 * the country list, first-level divisions by country code, child divisions and descendant cities
 * by geoname id, and reverse geocoding of coordinates to a single place or to a full hierarchy.
 * IsInternetReachable lets callers check connectivity before making any of these requests.
 */
using System.Collections.Generic;



using System.Threading;

using System.Threading.Tasks;

using BrineNex.Common.Communications.Models;

using UtilsLite; 

namespace BrineNex.Mobile.WiFiConfiguration{
	public interface IGeonameProxyAdapter {

		Task<ResultInfo<List<CountryDTO>>> Countries(CancellationToken cancellationToken);
		Task<ResultInfo<GeonameListDTO>> Admin1Divisions(string countryCode, CancellationToken cancellationToken);
		Task<ResultInfo<GeonameListDTO>> ChildDivisions(long geonameId, CancellationToken cancellationToken);
		Task<ResultInfo<GeonameListDTO>> DescendantCities(long geonameId, CancellationToken cancellationToken);
		Task<ResultInfo<ReverseGeocodingResultDTO>> FromGpsCoords(double latitude, double longitude, CancellationToken cancellationToken);
		Task<ResultInfo<GeonameHierarchyDTO>> HierarchyFromGpsCoords(double latitude, double longitude, CancellationToken cancellationToken);
		bool IsInternetReachable();

	}

}
