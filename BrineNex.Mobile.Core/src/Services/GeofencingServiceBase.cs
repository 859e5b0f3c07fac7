/*
 * Caches the tracked mobile devices of one gateway for one minute, in front of the geofence proxy.
 * A call for the gateway last fetched successfully gets a copy of the cached dictionary while it
 * has not expired. Any other call runs the proxy request through a worker pool session and, on
 * success, replaces the cache and remembers the gateway. Only one gateway's devices are held at a
 * time, so alternating between gateways refetches on every switch.
 */
namespace BrineNex.Mobile.Core.Services
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using BrineNex.Mobile.Communications;
    using BrineNex.Mobile.Communications.Proxies;
    using BrineNex.Mobile.Entities.Repos;

    using UtilsLite;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;
    using UtilsLite.Patterns;
    using UtilsLite.Threading;

    public abstract class GeofencingServiceBase : DiagnosableObject
    {
        // -----------------
        //   Injection
        // -----------------
        public readonly Injectable<IWorkerPool> WorkerPool = new Injectable<IWorkerPool>();
        public readonly Injectable<IClock> Clock = new Injectable<IClock>();
        public readonly Injectable<IGeofenceProxy> GeofenceProxy = new Injectable<IGeofenceProxy>();
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        // -----------------
        //   Initialization
        // -----------------
        protected GeofencingServiceBase()
        {
            // The clock is read from its injectable here, in the constructor, so it must be
            // resolvable when a derived service is created.
            this.m_cache = new Expirable<Dictionary<string, BrineNex.Common.Communications.Models.MobileDeviceInfoDTO>>(
                    expiresAfter: System.TimeSpan.FromMinutes(1.0), 
                    clock: this.Clock._);
        }

        // Interface: ---------

        public async Task<ProxyResult<Dictionary<string, BrineNex.Common.Communications.Models.MobileDeviceInfoDTO>>> TrackedMobileDevices(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("201207082849").IsNotNull(authToken)
                .WithId("201207082902").IsTrue(authToken.Authenticated)
                .WithId("201207082908").IsNotNullOrEmpty(gatewayId);

            var currentCacheIfPossible = this.m_cache.GetValue();

            // m_currentGatewayId is null until the first successful fetch; EmptyIfNull turns it
            // into an empty string, which never matches the non-empty gatewayId required above.
            if (this.m_currentGatewayId.EmptyIfNull() == gatewayId && currentCacheIfPossible.IsDefined)
            {
                // Callers get a copy, so changing the returned dictionary does not change the
                // cached one.
                var clonedResult = new Dictionary<string, BrineNex.Common.Communications.Models.MobileDeviceInfoDTO>(currentCacheIfPossible.Value);

                return new ProxyResult<Dictionary<string, BrineNex.Common.Communications.Models.MobileDeviceInfoDTO>>(
                    success: true,
                    statusCode: 200,
                    result: clonedResult);
            }
            else
            {
                var session = this.WorkerPool._.BeginSession<ProxyResult<Dictionary<string, BrineNex.Common.Communications.Models.MobileDeviceInfoDTO>>>(false);

                await session.RunFunc(
                    async () =>
                    {
                        var proxyResult = await this.GeofenceProxy._.TrackedMobileDevices(authToken, gatewayId, cancellationToken);

                        // A failed fetch leaves the previous cache and gateway id as they were.
                        if (proxyResult.Success)
                        {
                            this.m_cache.SetValue(proxyResult.Result);
                            this.m_currentGatewayId = gatewayId;
                        }

                        return proxyResult;
                    },
                    cancellationToken);

                // The session's Result is read only after its task has completed.
                await session.Task;

                return session.Result;
            }
        }

        // Privates: ------------
        private readonly Expirable<Dictionary<string, BrineNex.Common.Communications.Models.MobileDeviceInfoDTO>> m_cache;
        private string m_currentGatewayId;
    }
}
