/*
 * Sends zone reads and writes through another zone proxy and retries a call once when its first
 * reply has HTTP status 405 MethodNotAllowed. Each method calls the wrapped proxy and returns that
 * result unless the status is 405. On 405 it calls authToken.TryRenewAsync with
 * RenewalService.Value. Only when renewal succeeds does it repeat the same call with the same
 * arguments and authToken object.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
   public class BsbZoneProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IBsbZoneProxy
   {
      #region data members
      /// <summary>
      /// Wrapped proxy that performs every request, both the first attempt and any retry.
      /// </summary>
      private readonly IBsbZoneProxy m_zoneProxy;
      #endregion
      #region c'tor
      public BsbZoneProxyWithAuthTokenRenewal(IBsbZoneProxy zoneProxy)
      {
         // Rejects a null zoneProxy at construction, so the methods below never check it.
         Check.That<PreCondition>().WithId("161102171731").IsNotNull(zoneProxy);
         m_zoneProxy = zoneProxy;
      }
      #endregion
      #region public methods
      public async Task<ProxyResult<BsbZoneDataDTO>> GetData(AuthToken authToken, string gatewayId, int zoneNumber, CancellationToken cancellationToken)
      {
         var proxyResult = await m_zoneProxy.GetData(authToken, gatewayId, zoneNumber, cancellationToken);
         // Only 405 starts a renewal; every other status, success or error, goes back to the
         // caller unchanged.
         if (proxyResult.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
         {
            var isTokenRenewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);
            // If renewal fails, the first 405 result is returned; a 405 on the retry is also
            // returned, with no second renewal.
            if (isTokenRenewed)
               proxyResult = await m_zoneProxy.GetData(authToken, gatewayId, zoneNumber, cancellationToken);
         }
         return proxyResult;
      }

      public async Task<ProxyResult<Null>> SetMode(AuthToken authToken, string gatewayId, int zoneNumber, bool isCooling, 
                                                   eBsbZoneMode newMode, eBsbZoneMode oldMode, CancellationToken cancellationToken)
      {
         var proxyResult = await m_zoneProxy.SetMode(authToken, gatewayId, zoneNumber, isCooling, newMode, oldMode, cancellationToken);
         // Same single-retry pattern as GetData, resending newMode and oldMode unchanged.
         if (proxyResult.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
         {
            var isTokenRenewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);
            if (isTokenRenewed)
               proxyResult = await m_zoneProxy.SetMode(authToken, gatewayId, zoneNumber, isCooling, newMode, oldMode,cancellationToken);
         }
         return proxyResult;
      }

      public async Task<ProxyResult<Null>> SetTemperatures(AuthToken authToken, string gatewayId, int zoneNumber, bool isCooling, 
                                                            TemperaturesDTO newTemperatures,TemperaturesDTO oldTemperatures,CancellationToken cancellationToken)
      {
         var proxyResult = await m_zoneProxy.SetTemperatures(authToken, gatewayId, zoneNumber, isCooling, newTemperatures, oldTemperatures,cancellationToken);
         // Same pattern; the retry resends both temperature sets exactly as first passed.
         if (proxyResult.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
         {
            var isTokenRenewed = await authToken.TryRenewAsync(RenewalService.Value, cancellationToken);
            if (isTokenRenewed)
               proxyResult = await m_zoneProxy.SetTemperatures(authToken, gatewayId, zoneNumber, isCooling, newTemperatures, oldTemperatures, cancellationToken);
         }
         return proxyResult;
      }
      #endregion
   }
}
