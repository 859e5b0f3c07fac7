/*
 * Wraps three bus-error endpoints of a gateway as async REST calls: fetching the current errors,
 * resetting one error and fetching the error history. Each method first checks its arguments. It
 * then builds a query string from the gateway id and call-specific values, appends it to a
 * v2/busErrors path, and passes the request with the auth token and cancellation token to a REST
 * method. The class keeps no state of its own, so the methods can be called in any order.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class BusErrorProxy : ProxyBase, IBusErrorProxy
    {
        public Task<ProxyResult<List<BusErrorDTO>>> All(AuthToken authToken, string gatewayId, CultureInfo systemCulture, CancellationToken cancellationToken)
        {
            // The token must exist and already be authenticated; Authenticated is read only after
            // the null check earlier in the same chain.
            Check.That<PreCondition>()
                .WithId("150903164238").IsNotNull(authToken)
                .WithId("150903164301").IsTrue(authToken.Authenticated)
                .WithId("150903164304").IsNotNullOrEmpty(gatewayId, true)
                .WithId("150903164307").IsNotNull(systemCulture);

            var queryString = QueryStringBuilder()
                .GatewayId(gatewayId)
                .BlockingOnly(false)
                .Culture(systemCulture);

            var restMethod = Factory._.Create<List<BusErrorDTO>>("v2/busErrors" + queryString);

            return restMethod.ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId, int faultIndex, byte multiplicity, CancellationToken cancellationToken)
        {
            // Reset takes no culture, so only the token and gateway id are checked; faultIndex and
            // multiplicity get no range check and are sent as given.
            Check.That<PreCondition>()
                .WithId("150903164238").IsNotNull(authToken)
                .WithId("150903164301").IsTrue(authToken.Authenticated)
                .WithId("150903164304").IsNotNullOrEmpty(gatewayId, true);

            // The fault index and multiplicity together pick out the error to reset.
            var queryString = QueryStringBuilder()
                .GatewayId(gatewayId)
                .FaultIndex(faultIndex)
                .Multiplicity(multiplicity);

            var restMethod = Factory._.Create<Null>("v2/busErrors/reset" + queryString);

            // Every input travels in the query string, so the POST body is only the Null
            // placeholder.
            return restMethod.ExecutePostAsync(authToken, Null.Instance, cancellationToken);
        }

        public Task<ProxyResult<List<ErrorEventDTO>>> History(AuthToken authToken, string gatewayId, CultureInfo systemCulture, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                 .WithId("171128153842").IsNotNull(authToken)
                 .WithId("171128153847").IsTrue(authToken.Authenticated)
                 .WithId("171128153851").IsNotNullOrEmpty(gatewayId, true)
                .WithId("171128153856").IsNotNull(systemCulture);

            var queryString = QueryStringBuilder()
                .GatewayId(gatewayId)
                .Culture(systemCulture);

            var restMethod = Factory._.Create<List<ErrorEventDTO>>("v2/busErrors/history" + queryString);

            return restMethod.ExecuteGetAsync(authToken, cancellationToken);
        }
    }
}
