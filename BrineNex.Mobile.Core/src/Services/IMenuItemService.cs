/*
 * Reads Hp and Hybrid advanced settings from a Plant, stores new ones by gateway id, and
 * synchronizes them asynchronously.
 */
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Core.Services {
    public interface IMenuItemService {
        HpAdvSettings GetHpAdvSettings(Plant plant);
        HybridAdvSettings GetHybridAdvSettings(Plant plant);

        void SetHpAdvSettings(string gatewayId, HpAdvSettings settings);

        void SetHybridAdvSettings(string gatewayId, HybridAdvSettings settings);

        /// <summary>
        /// Needs an auth token, the plant, a cache-expiration policy, a cancellation token and the
        /// operation that asked for the sync. The IResultInfo&lt;Null&gt; result reports an outcome
        /// with no payload.
        /// </summary>
        Task<IResultInfo<Null>> SynchronizeAdvSettings(AuthToken authToken,
                                                                    Plant plant,
                                                                    ICacheExpirationPolicy policy,
                                                                    CancellationToken cancellationToken,
                                                                    AsyncOperationBase requestingOperation);
    }
}
