/*
 * Fetches the predictive-maintenance entries of one gateway with a GET that carries the caller's
 * token, returning them as a list inside a ProxyResult.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
  public class PredictiveMaintenanceProxy : ProxyBase, IPredictiveMaintenanceProxy
  {
    public Task<ProxyResult<System.Collections.Generic.IList<PredictiveMaintenanceDTO>>> CheckAsync(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
    {
      // gatewayId goes into the query string as given, so "G1" yields
      // v2/predictiveMaintenance?gatewayId=G1.
      var url = "v2/predictiveMaintenance?gatewayId={0}".FormatMe(gatewayId);
      var method = Factory.Value.Create<System.Collections.Generic.IList<PredictiveMaintenanceDTO>>(url);

      return method.ExecuteGetAsync(authToken, cancellationToken);
    }
  }
}
