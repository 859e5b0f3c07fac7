using BrineNex.Common.Communications.Models;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
  /// <summary>
  /// Decorator: wraps another predictive maintenance proxy and adds one token renewal and retry.
  /// </summary>
  public class PredictiveMaintenanceProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IPredictiveMaintenanceProxy
  {
    private IPredictiveMaintenanceProxy m_predictiveMaintenanceProxy;

    public PredictiveMaintenanceProxyWithAuthTokenRenewal(IPredictiveMaintenanceProxy predictiveMaintenanceProxy)
    {
      m_predictiveMaintenanceProxy = predictiveMaintenanceProxy;
    }

    public async Task<ProxyResult<System.Collections.Generic.IList<PredictiveMaintenanceDTO>>> CheckAsync(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
    {
      // Only 405 triggers renewal; any other failure is returned unchanged.
      var result = await m_predictiveMaintenanceProxy.CheckAsync(authToken, gatewayId, cancellationToken);

      // Si la petición ha fallado con el código 405 (método no permitido)...
      if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
      {
        // ...se intenta renovar el token de autenticación y en caso de éxito se reintenta 
        // la llamada al servicio original.
        if (await authToken.TryRenewAsync(RenewalService.Value, cancellationToken))
        {
          // Retries once with the same token object, which TryRenewAsync is expected to have
          // updated. A second failure is returned as is.
          result = await m_predictiveMaintenanceProxy.CheckAsync(authToken, gatewayId, cancellationToken);
        }
      }

      return result;
    }
  }
}
