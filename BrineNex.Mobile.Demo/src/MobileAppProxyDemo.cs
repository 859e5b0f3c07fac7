/*
 * Wraps a real mobile-app proxy and, on each call, either forwards to it or returns a canned
 * successful reply, depending on the shared AppState DemoMode flag. The flag is read on every
 * call, so switching demo mode at runtime changes later calls without rebuilding the object. In
 * demo mode, most methods first wait for the inherited Delay, honouring the caller's cancellation
 * token, and then return success with status 200. AppRatingState and AppRatingWorkflowRun answer
 * at once. The wrapped proxy is supplied at construction and is used only while demo mode is off.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite;
using UtilsLite.Diagnostics;
using Null = UtilsLite.Null;

namespace BrineNex.Mobile.Demo
{
    /// <summary>
    /// Implements the same interface it wraps, so it can stand in wherever an IMobileAppProxy is
    /// expected.
    /// </summary>
    public class MobileAppProxyDemo : ProxyDemoBase, IMobileAppProxy
    {
        readonly IMobileAppProxy m_mobileAppProxy;

        public MobileAppProxyDemo( IMobileAppProxy mobileAppProxy )
        {
            // A null proxy is checked for here, before it is stored, because every non-demo branch
            // below dereferences it without further checks.
            Check.That<PreCondition>().WithId( "710201000936" ).IsNotNull( mobileAppProxy );

            m_mobileAppProxy = mobileAppProxy;
        }

		public async Task<ProxyResult<bool>> CheckVersion(
			eMobileOperatingSystemDTO operatingSystem,
			Version appVersion,
			string appId,
			CancellationToken cancellationToken )
		{
			// Outside demo mode the call is forwarded unchanged, token included, and the real
			// proxy's result is returned as is.
			if ( AppState._.DemoMode == false )
				return await m_mobileAppProxy.CheckVersion( operatingSystem, appVersion, appId, cancellationToken );

			// The token is passed to the delay, so cancelling it can cut the simulated wait short
			// instead of producing the canned reply.
			await TaskEx.Delay( Delay, cancellationToken );

			// Demo mode reports the version check as passed whatever operating system, version or
			// app id is given.
			return new ProxyResult<bool>( success: true, statusCode: 200, result: true );
		}

        public async Task<ProxyResult<Null>> Register(
            AuthToken authToken,
            MobileAppRegistrationDTO registrationDTO,
            CancellationToken cancellationToken )
        {
            if ( AppState._.DemoMode == false )
                return await m_mobileAppProxy.Register( authToken, registrationDTO, cancellationToken );

            await TaskEx.Delay( Delay, cancellationToken );

            // Null.Instance fills the result slot for calls that carry no payload.
            return new ProxyResult<Null>( success: true, statusCode: 200, result: Null.Instance );
        }

        public async Task<ProxyResult<Null>> Unregister(
            AuthToken authToken,
            string registrationId,
            CancellationToken cancellationToken )
        {
            if ( AppState._.DemoMode == false )
                return await m_mobileAppProxy.Unregister( authToken, registrationId, cancellationToken );

            await TaskEx.Delay( Delay, cancellationToken );

            return new ProxyResult<Null>( success: true, statusCode: 200, result: Null.Instance );
        }

        public async Task<ProxyResult<MobileDebugPropertiesDTO>> MobileDebugProperties( CancellationToken cancellationToken )
        {
            if ( AppState._.DemoMode == false )
                return await m_mobileAppProxy.MobileDebugProperties( cancellationToken );

            await TaskEx.Delay( Delay, cancellationToken );

            // The debug properties are a freshly constructed DTO with only its default values.
            var mdp = new MobileDebugPropertiesDTO();

            return new ProxyResult<MobileDebugPropertiesDTO>( success: true, statusCode: 200, result: mdp );
        }

        public async Task<ProxyResult<AppRatingStateResponseDTO>> AppRatingState(
            AuthToken authToken,
            string appVersion,
            eBrandDTO brand,
            eMobileOperatingSystemDTO os,
            string osVersion,
            string deviceManufacturer,
            string deviceModel,
            string currentGatewayId,
            CancellationToken cancellationToken )
        {
            if ( AppState._.DemoMode == false )
            {
                return await m_mobileAppProxy.AppRatingState(
                    authToken, appVersion, brand, os, osVersion,
                    deviceManufacturer, deviceModel, currentGatewayId, cancellationToken );
            }

            // No simulated delay here, and every input is ignored: demo mode always answers with
            // the ShouldAsk rating type.
            return new ProxyResult<AppRatingStateResponseDTO>( success: true, statusCode: 200,
                result: new AppRatingStateResponseDTO
                {
                    AppRatingType = eAppRatingTypeDTO.ShouldAsk
                } );
        }


        public async Task<ProxyResult<Null>> AppRatingWorkflowRun(
            AuthToken authToken,
            AppRatingWorkflowRunDTO dto,
            CancellationToken cancellationToken )
        {
            if ( AppState._.DemoMode == false )
            {
                return await m_mobileAppProxy.AppRatingWorkflowRun(
                    authToken, dto, cancellationToken );
            }

            // Also returns immediately without a delay, and the workflow DTO is discarded.
            return new ProxyResult<Null>( success: true, statusCode: 200, result: Null.Instance );
        }


        public async Task<ProxyResult<Null>> AppRatingSendSoftGating(
            AuthToken authToken,
            string appVersion,
            eBrandDTO brand,
            eMobileOperatingSystemDTO os,
            string osVersion,
            string deviceManufacturer,
            string deviceModel,
            string systemLanguage,
            string correlationId,
            bool like,
            string review,
            CancellationToken cancellationToken )
        {
            if ( AppState._.DemoMode == false )
            {
                return await m_mobileAppProxy.AppRatingSendSoftGating(
                    authToken, appVersion, brand, os, osVersion,
                    deviceManufacturer, deviceModel, systemLanguage,
                    correlationId, like, review, cancellationToken );
            }

            // In demo mode the like flag, review text and the other inputs are not used; only the
            // delay and a success reply follow.
            await TaskEx.Delay( Delay, cancellationToken );

            return new ProxyResult<Null>( success: true, statusCode: 200, result: Null.Instance );
        }
    }
}
