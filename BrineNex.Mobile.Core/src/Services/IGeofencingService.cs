/*
 * Contract for managing geofence subscriptions by identifier and for listing the mobile devices
 * tracked on a gateway.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Communications;
using UtilsLite.Diagnostics;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;

namespace BrineNex.Mobile.Core.Services {
    public interface IGeofencingService {
        void Unsubscribe(string identifier);
        void RenewSubscription(string identifier);
        /// <summary>
        /// Returns a ProxyResult wrapping a string-keyed dictionary of MobileDeviceInfoDTO, not the
        /// IResultInfo wrapper that the other services here use.
        /// </summary>
        Task<ProxyResult<Dictionary<string, MobileDeviceInfoDTO>>> TrackedMobileDevices(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
	}
}
