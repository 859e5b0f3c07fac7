/*
 * Wraps another IDiagnosticProxy so that a failed FtpSetup call can be retried once after renewing
 * the auth token. Both constructor arguments must be non-null, and the account proxy is used only
 * for renewal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class DiagnosticProxyWithAuthTokenRenewal : IDiagnosticProxy
    {
        private readonly IDiagnosticProxy m_diagnosticProxy;
        private readonly IAccountProxy m_accountProxy;

        public DiagnosticProxyWithAuthTokenRenewal(IDiagnosticProxy diagnosticProxy, IAccountProxy accountProxy)
        {
            Check.That<PreCondition>().WithId("151006104557").IsNotNull(diagnosticProxy)
                        .WithId("151006104609").IsNotNull(accountProxy);
            m_diagnosticProxy = diagnosticProxy;
            m_accountProxy = accountProxy;
        }

        public async Task<ProxyResult<FtpSetupDTO>> FtpSetup(AuthToken authToken, String name, CancellationToken cancellationToken)
        {
            var result = await m_diagnosticProxy.FtpSetup(authToken, name, cancellationToken);

            // Only status 405 leads to renewal; every other result is returned unchanged.
            if ((int)result.StatusCode == 405)
            {
                // If renewal fails, the first 405 result is returned.
                if (await authToken.TryRenew(m_accountProxy))
                {
                    // One retry with the same token object; its result replaces the first, even
                    // another 405.
                    result = await m_diagnosticProxy.FtpSetup(authToken, name, cancellationToken);
                }
            }

            return result;
        }
    }
}
