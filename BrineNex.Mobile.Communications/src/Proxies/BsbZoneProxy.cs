/*
 * Builds REST paths under v2/remote/bsbZones for one gateway and zone and passes each request to
 * the proxy factory. The task from the factory is returned without being awaited. Reads use a GET.
 * Mode and temperature changes use a POST whose body holds both the new and the previous value,
 * with the cooling flag added as a query string. Every method first checks that the token is
 * authenticated and that the gateway id is not empty, and these checks run before any path is
 * built.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Entities;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{ 
	public class BsbZoneProxy : ProxyBase, IBsbZoneProxy
	{
		#region BsbZoneProxy implementacion

		#region GetBsbZoneData

		public Task<ProxyResult<BsbZoneDataDTO>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken)
		{
			// Here the zone number must be 1 to 3, while SetMode and SetTemperatures accept 1 to
			// 6.
			Check.That<PreCondition>().
				WithId("161102171620").IsNotNull(authToken).
				WithId("161102171624").IsTrue(authToken.Authenticated).
				WithId("161102171628").IsNotNullOrEmpty(gatewayId).
				WithId("161102171632").IsTrue((1 <= zoneNumber) && (zoneNumber <= 3));

			string commandFormat = "v2/remote/bsbZones/{0}/{1}";

			// With gatewayId "gw1" and zoneNumber 2, this gives "v2/remote/bsbZones/gw1/2".
			string url = commandFormat.FormatMe(gatewayId, zoneNumber);

			return Factory.@_.
				Create<BsbZoneDataDTO>(url).
				ExecuteGetAsync(authToken, cancellationToken);
		}

		#endregion GetBsbZoneData

		#region SetMode

		public Task<ProxyResult<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber, bool isCooling, eBsbZoneMode newMode, eBsbZoneMode oldMode, CancellationToken cancellationToken)
		{
			// Both modes must be defined members of eBsbZoneMode, so an integer cast to the enum
			// that is outside its members fails the check.
			Check.That<PreCondition>().
				WithId("161102171555").IsNotNull(authToken).
				WithId("161102171558").IsTrue(authToken.Authenticated).
				WithId("161102171601").IsNotNullOrEmpty(gatewayId).
				WithId("161102171604").IsTrue((1 <= zoneNumber) && (zoneNumber <= 6)).
				WithId("161102171608").IsTrue(EnumHelper<eBsbZoneMode>.Contains(newMode)).
				WithId("161102171612").IsTrue(EnumHelper<eBsbZoneMode>.Contains(oldMode));

			QueryStringBuilderEx queryString = QueryStringBuilder().
				IsCooling(isCooling);

			// The query string is joined with +, so for "gw1" and zone 2 the path is
			// "v2/remote/bsbZones/gw1/2/mode" followed by the text of the cooling query.
			string resource = "v2/remote/bsbZones/{0}/{1}/mode".FormatMe(gatewayId, zoneNumber) + queryString;

			// The body pairs the requested mode with the mode the caller last saw, so both travel
			// in one ChangeValueDTO.
			return Factory.@_.
				Create<Null>(resource).
				ExecutePostAsync(authToken, new ChangeValueDTO<eBsbZoneMode>().
					WithNewValue(newMode).
					WithOldValue(oldMode), cancellationToken);
		}

		#endregion

		#region SetTemperatures

		public Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, bool isCooling, TemperaturesDTO newTemperatures, TemperaturesDTO oldTemperatures, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().
				WithId("161109145930").IsNotNull(authToken).
				WithId("161109145932").IsTrue(authToken.Authenticated).
				WithId("161109145935").IsNotNullOrEmpty(gatewayId).
				WithId("161109145940").IsTrue((1 <= zoneNumber) && (zoneNumber <= 6)).
				WithId("161109145944").IsNotNull(newTemperatures).
				WithId("161109145947").IsNotNull(oldTemperatures);

			QueryStringBuilderEx queryString = QueryStringBuilder().
				IsCooling(isCooling);

			string resource = "v2/remote/bsbZones/{0}/{1}/temperatures".FormatMe(gatewayId, zoneNumber) + queryString;

			// Same request shape as SetMode, but the whole TemperaturesDTO is sent as the new
			// value and as the old value.
			return Factory.@_.
				Create<Null>(resource).
				ExecutePostAsync(authToken, new ChangeValueDTO<TemperaturesDTO>().
					WithNewValue(newTemperatures).
					WithOldValue(oldTemperatures), cancellationToken);
		}

		#endregion

		#endregion
	}
}
