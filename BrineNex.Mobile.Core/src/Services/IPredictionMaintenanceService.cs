/*
 * Single async query asking whether a gateway has a low-pressure maintenance prediction, returned
 * as a MaintenancePredictionState.
 */
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Operations;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services
{
	public interface IPredictionMaintenanceService
	{
		Task<IResultInfo<MaintenancePredictionState>> HasLowPressurePredictionAsync(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
	}
}
