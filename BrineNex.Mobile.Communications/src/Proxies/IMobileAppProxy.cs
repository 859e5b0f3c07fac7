/*
 * Mobile app calls: a version check for an operating system and app id, registration and
 * unregistration, debug properties, and the app rating workflow, state and soft gating feedback.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using System;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IMobileAppProxy
    {
        /// <summary>
        /// CheckVersion and MobileDebugProperties take no auth token, so they can be called without
        /// one.
        /// </summary>
        Task<ProxyResult<bool>> CheckVersion(eMobileOperatingSystemDTO operatingSystem, Version appVersion, string appId, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> Register(AuthToken authToken, MobileAppRegistrationDTO registrationDTO, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> Unregister(AuthToken authToken, string registrationId, CancellationToken cancellationToken);
        Task<ProxyResult<MobileDebugPropertiesDTO>> MobileDebugProperties(CancellationToken cancellationToken);
        Task<ProxyResult<Null>> AppRatingWorkflowRun(AuthToken authToken, AppRatingWorkflowRunDTO dto, CancellationToken cancellationToken);
        /// <summary>
        /// Device details are passed as separate strings and enums rather than a DTO.
        /// AppRatingSendSoftGating adds language, correlation id, a like flag and review text.
        /// </summary>
        Task<ProxyResult<AppRatingStateResponseDTO>> AppRatingState(AuthToken authToken, string appVersion, eBrandDTO brand, eMobileOperatingSystemDTO os, string osVersion, string deviceManufacturer, string deviceModel, string currentGatewayId, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> AppRatingSendSoftGating(AuthToken authToken, string appVersion, eBrandDTO brand, eMobileOperatingSystemDTO os, string osVersion, string deviceManufacturer, string deviceModel, string systemLanguage, string correlationId, bool like, string review, CancellationToken cancellationToken);
    }
}
