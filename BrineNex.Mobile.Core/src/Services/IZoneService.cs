/*
 * Contract for per-zone operations on a gateway, where zones are addressed by number. It covers
 * loading zone data under a cache policy, renaming, and turning the geofence deroga on or off. It
 * also lists name options for a culture and reads or sets whether a zone is hidden.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IZoneService
	{
		List<string> ZoneNames { get; }
		/// <summary>
		/// Unlike the other methods here, the cancellation token comes before requestingOperation,
		/// so argument order matters when calling.
		/// </summary>
		Task<IResultInfo<Null>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, ICacheExpirationPolicy policy, CancellationToken cancellationToken, AsyncOperationBase requestingOperation);
		Task<IResultInfo<Null>> RenameZone(AuthToken authToken, string gatewayId, int zoneNumber, string zoneName, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> EnableOrDisableGeofenceDeroga(AuthToken authToken, string gatewayId, int zoneNumber, bool enabled, CancellationToken cancellationToken);
		Task<IResultInfo<List<string>>> NameOptions(AuthToken authToken, string gatewayId, CultureInfo cultureInfo, CancellationToken cancellationToken);
		/// <summary>
		/// Takes no zone number and returns no data, only success or failure.
		/// </summary>
		Task<IResultInfo<Null>> GetIsHidden(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
		Task<IResultInfo<Null>> SetIsHidden(AuthToken authToken, string gatewayId, int zoneNumber, bool isHidden, CancellationToken cancellationToken);
	}
}
