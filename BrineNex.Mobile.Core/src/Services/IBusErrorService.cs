/*
 * Contract for a gateway's bus errors, with an async fetch and a way to add an error from a
 * blocking-error notification.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.CloudMessages;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using static BrineNex.Mobile.Core.Services.PlantService;

namespace BrineNex.Mobile.Core.Services {
    public interface IBusErrorService {
        /// <summary>
        /// Takes an auth token, a gateway id, the system culture, a cache-expiration policy and a
        /// cancellation token, and returns the error list inside an IResultInfo.
        /// </summary>
        Task<IResultInfo<IList<BusError>>> GetBusErrors(AuthToken authToken, string gatewayId, CultureInfo systemCulture, ICacheExpirationPolicy policy, CancellationToken cancellationToken);
        /// <summary>
        /// Synchronous, unlike the fetch, and takes the notification type that ICoreObjMapper can
        /// map to BusError.
        /// </summary>
        void AddBusError(BlockingErrorNotification errorNotification);
    }
}
