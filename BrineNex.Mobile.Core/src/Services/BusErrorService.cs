/*
 * Keeps a per-gateway local cache of bus errors in step with the bus error proxy. GetBusErrors
 * reads the gateway's cached rows and answers from the database while the given expiration policy
 * accepts them. Otherwise it fetches from the proxy and rewrites the gateway's rows inside one
 * transaction. An empty fetch is stored as a single shim row, so even an empty answer leaves a row
 * for the policy to judge. AddBusError writes one mapped notification straight into the same
 * table.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace BrineNex.Mobile.Core.Services
{
    using System.Linq;

    using BrineNex.Common.Communications.CloudMessages;
    using BrineNex.Common.Communications.Models;
    using BrineNex.Mobile.Communications;
    using BrineNex.Mobile.Communications.Proxies;
    using BrineNex.Mobile.Core.Infrastructure;
    using BrineNex.Mobile.Core.Services.CachePolicies;
    using BrineNex.Mobile.Entities;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;

    public class BusErrorService : ServiceBase, IBusErrorService
    {
        public readonly Injectable<IBusErrorProxy> BusErrorProxy = new Injectable<IBusErrorProxy>();
        public readonly Injectable<ICoreObjMapper> ObjMapper = new Injectable<ICoreObjMapper>();

        public async Task<IResultInfo<IList<BusError>>> GetBusErrors(AuthToken authToken, string gatewayId, CultureInfo systemCulture, ICacheExpirationPolicy policy, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000815").IsNotNull(authToken)
                .WithId("710201000816").IsTrue(authToken.Authenticated)
                .WithId("710201000817").IsNotNullOrEmpty(gatewayId)
                .WithId("710201000818").IsNotNull(systemCulture)
                .WithId("160415083850").IsNotNull(policy);

            var busErrorsFromCache = this.Database._.BusErrors.WhereIncludingShim(gatewayId);

            // The policy sees the shim row too, so a gateway last fetched as empty can still count
            // as fresh.
            if (!policy.IsExpired(busErrorsFromCache))
            {
                var shimKey = BusError.Shim(gatewayId).Key;
                // The shim row is only a marker and is filtered out by key, so a fresh empty fetch
                // comes back here as an empty list.
                var cachedResult = ResultInfo.Success<IList<BusError>>(busErrorsFromCache.Where(x => !object.Equals(x.Key, shimKey)).ToList());
                return cachedResult;
            }

            // The same object is returned on every proxy path; on a failed fetch it goes back with
            // no fields set here.
            var failedResult = new MutableResultInfo<IList<BusError>>();

            {
                var proxyResult = await this.BusErrorProxy._.All(authToken, gatewayId, systemCulture, cancellationToken);

                if (!proxyResult.Success)
                {
                    return failedResult;
                }

                if (proxyResult.Result.IsEmpty())
                {
                    using (var transaction = this.Database._.BeginTransaction())
                    {
                        // Old rows for the gateway are dropped before the shim is added, so after
                        // commit the shim is the gateway's only row.
                        this.Database._.BusErrors.RemoveWhere(x => x.GatewayId == gatewayId);
                        this.Database._.BusErrors.AddOrUpdate(BusError.Shim(gatewayId));

                        transaction.Commit();

                        failedResult.Result = UtilsLite.Collections.EmptyList<BusError>.Instance;
                        failedResult.Success = true;

                        return failedResult;
                    }
                }
                else
                {
                    using (var transaction = this.Database._.BeginTransaction())
                    {
                        var resultBusErrors = proxyResult.Result.Select(x => this.ObjMapper._.Map(x, new BusError())).ToList();

                        var cachedBusErrors = this.Database._.BusErrors.WhereIncludingShim(gatewayId);
                        // Keys come from the mapped errors; ToDictionary throws if two fetched
                        // errors map to the same key.
                        var cachedMap = resultBusErrors.ToDictionary(x => x.Key);

                        foreach (var resultBusError in resultBusErrors)
                        {
                            this.Database._.BusErrors.AddOrUpdate(resultBusError);
                        }

                        // Cached rows whose key is not in the new set are deleted, which also
                        // removes a shim left by an earlier empty fetch.
                        foreach (var cachedBusError in cachedBusErrors)
                        {
                            if (!cachedMap.ContainsKey(cachedBusError.Key))
                            {
                                this.Database._.BusErrors.Remove(cachedBusError);
                            }
                        }

                        transaction.Commit();

                        failedResult.Result = resultBusErrors;
                    }

                    failedResult.Success = true;

                    return failedResult;
                }
            }
        }

        /// <summary>
        /// Writes one notification as a bus error without a transaction and without touching any
        /// shim row.
        /// </summary>
        public void AddBusError(BlockingErrorNotification errorNotification)
        {
            var busError = this.ObjMapper._.Map(errorNotification, new BusError());
            this.Database._.BusErrors.AddOrUpdate(busError);
        }
    }
}
