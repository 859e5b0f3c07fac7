/*
 * Wraps an IAccountProxy so that each call carrying an AuthToken is retried once after renewing
 * the token when the server answers 405 Method Not Allowed. Each such method calls the wrapped
 * proxy and checks the status code. On 405 it asks the token to renew itself through the base
 * class's RenewalService and, if that succeeds, repeats the identical call with the same token
 * object. Login calls carry no token and are passed through unchanged.
 */
using BrineNex.Common.Communications.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class AccountProxyWithAuthTokenRenewal : ProxyWithAuthTokenRenewalBase, IAccountProxy
    {
        private readonly IAccountProxy m_accountProxy;

        public AccountProxyWithAuthTokenRenewal(IAccountProxy accountProxy)
        {
            // Every method forwards to this inner proxy, so it must exist from construction on.
            Check.That<PreCondition>().WithId("151028104300").IsNotNull(accountProxy);

            m_accountProxy = accountProxy;
        }


        // NO RENEWAL OF AUTHTOKEN EXPECTED BY THIS PROXY -> simply forward
        public Task<ProxyResult<LoginResultDTO_V2>> Login(LoginRequestDTO request, bool secure, CancellationToken cancellationToken)
        {
            return m_accountProxy.Login(request, secure, cancellationToken);
        }
        public ProxyResult<LoginResultDTO_V2> LoginSync(string usr, string pwd, bool secure)
        {
            return m_accountProxy.LoginSync(usr, pwd, secure);
        }

        public async Task<ProxyResult<AccountDTO>> GetMyAccount(AuthToken authToken, CancellationToken cancellationToken)
        {
            ProxyResult<AccountDTO> result = await m_accountProxy.GetMyAccount(authToken, cancellationToken);

            // 405 is the only status treated as a sign that the token needs renewing; every other
            // status, including success, is returned as received.
            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                // A successful renewal overwrites the token's value in place. The retry below and
                // the caller's own AuthToken instance therefore both see the new value.
                bool renewed = await authToken.TryRenewAsync(RenewalService, cancellationToken);
                // There is at most one retry. If renewal yields a blank value the original 405
                // result is returned. If the retry fails again, its result is returned as is.
                if (renewed) result = await m_accountProxy.GetMyAccount(authToken, cancellationToken);
            }
            return result;
        }

        public async Task<ProxyResult<Null>> AcceptGdprTermsAndConds(AuthToken authToken, CancellationToken cancellationToken)
        {
            ProxyResult<Null> result = await m_accountProxy.AcceptGdprTermsAndConds(authToken, cancellationToken);

            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                bool renewed = await authToken.TryRenewAsync(RenewalService, cancellationToken);
                if (renewed) result = await m_accountProxy.AcceptGdprTermsAndConds(authToken, cancellationToken);
            }
            return result;
        }

        public async Task<ProxyResult<Null>> NewMobileAppUserSession(AuthToken authToken, NewMobileAppUserSessionDTO session, CancellationToken cancellationToken)
        {
            ProxyResult<Null> result = await m_accountProxy.NewMobileAppUserSession(authToken, session, cancellationToken);

            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                bool renewed = await authToken.TryRenewAsync(RenewalService, cancellationToken);
                if (renewed) result = await m_accountProxy.NewMobileAppUserSession(authToken, session, cancellationToken);
            }
            return result;
        }

        public async Task<ProxyResult<Null>> AcceptCountrySpecificTermsAndConds(AuthToken authToken, CancellationToken cancellationToken)
        {
            ProxyResult<Null> result = await m_accountProxy.AcceptCountrySpecificTermsAndConds(authToken, cancellationToken);

            if (result.StatusCode == System.Net.HttpStatusCode.MethodNotAllowed)
            {
                bool renewed = await authToken.TryRenewAsync(RenewalService, cancellationToken);
                if (renewed) result = await m_accountProxy.AcceptCountrySpecificTermsAndConds(authToken, cancellationToken);
            }
            return result;
        }
    }
}
