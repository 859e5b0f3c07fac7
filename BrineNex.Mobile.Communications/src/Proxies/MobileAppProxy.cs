/*
 * Client-side calls to the mobile-app endpoints: each method checks its arguments with numbered
 * preconditions, builds a relative path and sometimes a query string, and hands it to
 * Factory._.Create<T> for a GET or POST that yields a ProxyResult<T>. Login, CheckVersion and
 * MobileDebugProperties send AuthToken.None. The other calls forward a token supplied by the
 * caller, and all of them except AppRatingSendSoftGating first check that the token is
 * authenticated. No state is kept between calls.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class MobileAppProxy : ProxyBase, IMobileAppProxy
    {
        public Task<ProxyResult<string>> Login(string usr, string pwd, bool secure, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("710201000451").IsNotNullOrEmpty(usr)
                .WithId("710201000452").IsNotNullOrEmpty(pwd);

            // Both values are escaped with Uri.EscapeDataString so reserved characters stay inside
            // their own path segment; a password such as "a/b?c" becomes "a%2Fb%3Fc" rather than
            // adding a segment or starting a query.
            var query = "account/login/{0}/{1}".FormatMe(Uri.EscapeDataString(usr), Uri.EscapeDataString(pwd));

            // Only Login passes the secure flag on to Create, and no token is sent because the
            // credentials travel in the path.
            return Factory._.Create<string>(query, secure).ExecuteGetAsync(AuthToken.None, cancellationToken);
        }

        public Task<ProxyResult<bool>> CheckVersion(

            eMobileOperatingSystemDTO operatingSystem, 
            Version appVersion,
            string appId,
            CancellationToken cancellationToken
        )
        {
            // The enum check rejects values cast from integers outside the declared members; appId
            // has no precondition.
            Check.That<PreCondition>()
                 .WithId("710201000453").IsTrue(EnumHelper<eMobileOperatingSystemDTO>.Contains(operatingSystem))
                 .WithId("710201000454").IsNotNull(appVersion);

            // Neither segment is escaped: the OS goes in as its member name and appVersion as
            // FormatMe renders it.
            var query = "mobileApp/checkVersion/{0}/{1}".FormatMe(operatingSystem.ToString(), appVersion);

            // The query text built from appId is appended after the two path segments.
            query += QueryStringBuilder()
                .AppId(appId).ToString();

            return Factory._.Create<bool>(query).ExecuteGetAsync(AuthToken.None, cancellationToken);
        }

        public Task<ProxyResult<Null>> Register(
            AuthToken authToken, 
            MobileAppRegistrationDTO registrationDTO,
            CancellationToken cancellationToken
        )
        {
            // A registration needs a logged-in token, and the DTO is posted as the request body.
            Check.That<PreCondition>()
                 .WithId("710201000455").IsNotNull(authToken)
                 .WithId("710201000456").IsTrue(authToken.Authenticated)
                 .WithId("710201000457").IsNotNull(registrationDTO);
            
            // The device id is logged before the request starts, so it is written even if the post
            // later fails.
            Logger.WriteInfo("DeviceUniqueId: " + registrationDTO.DeviceUniqueId);

            return Factory._.Create<Null>("mobileApp/register").ExecutePostAsync(authToken, registrationDTO, cancellationToken);
        }

        public Task<ProxyResult<Null>> Unregister(AuthToken authToken, string registrationId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                 .WithId("150421144054").IsNotNull(authToken)
                 .WithId("150421144100").IsTrue(authToken.Authenticated)
                 .WithId("150421144104").IsNotNullOrEmpty(registrationId);

            // registrationId is posted as the body by itself, not wrapped in a DTO.
            return Factory._.Create<Null>("mobileApp/unregister").ExecutePostAsync(authToken, registrationId, cancellationToken);
        }

        public Task<ProxyResult<MobileDebugPropertiesDTO>> MobileDebugProperties(CancellationToken cancellationToken)
        {
            // Takes no arguments or token and returns the server's debug settings.
            return Factory._.Create<MobileDebugPropertiesDTO>("mobileApp/debugProps").ExecuteGetAsync(AuthToken.None, cancellationToken);
        }

        public Task<ProxyResult<AppRatingStateResponseDTO>> AppRatingState(
            AuthToken authToken,
            string appVersion,
            eBrandDTO brand,
            eMobileOperatingSystemDTO os,
            string osVersion,
            string deviceManufacturer,
            string deviceModel,
            string currentGatewayId,
            CancellationToken cancellationToken)
        {
            // Only appVersion, brand and os are validated; osVersion, the device fields and
            // currentGatewayId may be null or empty and are still added.
            Check.That<PreCondition>()
                .WithId("201110134407").IsNotNull(authToken)
                .WithId("201110134430").IsTrue(authToken.Authenticated)
                .WithId("201110134438").IsNotNullOrEmpty(appVersion)
                .WithId("201110143503").IsTrue(brand.IsValid())
                .WithId("201110143518").IsTrue(os.IsValid());
            
            // Each AddOrReplace stores the value's text under its key, so the enums travel as text
            // and a repeated key overwrites its earlier value instead of adding a duplicate.
            var query = QueryStringBuilder();
            query.AddOrReplace("appVersion", appVersion);
            query.AddOrReplace("brand", brand);
            query.AddOrReplace("os", os);
            query.AddOrReplace("osVersion", osVersion);
            query.AddOrReplace("deviceManufacturer", deviceManufacturer);
            query.AddOrReplace("deviceModel", deviceModel);
            query.AddOrReplace("gatewayId", currentGatewayId);

            // The query text is concatenated directly onto the path, so it has to carry its own
            // leading separator.
            return
                Factory._.Create<AppRatingStateResponseDTO>("mobileApp/appRatingState" + query)
                    .ExecuteGetAsync(authToken, cancellationToken);
        }
        
        public Task<ProxyResult<Null>> AppRatingWorkflowRun(AuthToken authToken, AppRatingWorkflowRunDTO dto, CancellationToken cancellationToken)
        {
            // Same token preconditions as Register; the dto is posted unchanged.
            Check.That<PreCondition>()
                .WithId("201112090850").IsNotNull(authToken)
                .WithId("201112090904").IsTrue(authToken.Authenticated)
                .WithId("201112090915").IsNotNull(dto);
            
            return Factory._.Create<Null>("mobileApp/appRatingWorkflowRun")
                .ExecutePostAsync(authToken, dto, cancellationToken);
        }

        public Task<ProxyResult<Null>> AppRatingSendSoftGating(AuthToken authToken,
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
            CancellationToken cancellationToken)
        {
            // No preconditions run here: authToken and every field, including null strings, are
            // passed through as given, and like is sent as IsLiked.
            var dto = new SoftGatingWorkflowRunDTO
            {
                AppVersion = appVersion,
                Brand = brand,
                CorrelationId = correlationId,
                DeviceManufacturer = deviceManufacturer,
                DeviceModel = deviceModel,
                IsLiked = like,
                OperatingSystem = os,
                OsVersion = osVersion,
                Review = review,
                SystemLanguage = systemLanguage
            };
            
            return
                Factory._.Create<Null>("mobileApp/softGatingWorkflowRun")
                    .ExecutePostAsync(authToken, dto, cancellationToken);
        }
    }
}
