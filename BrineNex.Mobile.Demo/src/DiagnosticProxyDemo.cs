/*
 * Wraps another diagnostic proxy and answers FtpSetup either through it or with fixed data,
 * depending on the demo flag of the read-only app state. Outside demo mode, the token, name and
 * cancellation token are passed on and the wrapped result is returned as is. In demo mode the
 * wrapped proxy is not called.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using UtilsLite.Diagnostics;


namespace BrineNex.Mobile.Demo
{
    public class DiagnosticProxyDemo : IDiagnosticProxy
    {
        private readonly IDiagnosticProxy m_diagnosticProxy;
        private readonly ReadOnlyAppState m_appState;


        public DiagnosticProxyDemo(IDiagnosticProxy diagnosticProxy, ReadOnlyAppState appState)
        {
            Check.That<PreCondition>().WithId("710201000932").IsNotNull(diagnosticProxy);
            Check.That<PreCondition>().WithId("710201000933").IsNotNull(appState);
            m_diagnosticProxy = diagnosticProxy;
            m_appState = appState;
        }



        public async Task<ProxyResult<FtpSetupDTO>> FtpSetup(AuthToken authToken, string name, CancellationToken cancellationToken)
        {
            // The flag is read on every call, so a change of mode applies from the next request
            // on.
            if (!m_appState.DemoMode)
            {
                var result = await m_diagnosticProxy.FtpSetup(authToken, name, cancellationToken);
                return result;
            }

            var ftpSetupDTO = new FtpSetupDTO()
                                            {
                                                Host = "203.0.113.10",
                                                Port = 21,
                                                UserName = "guest",
                                                Path = "/brineNex"
                                            };
            
            // Reported as successful with status 200; authToken, name and cancellationToken are
            // not used on this path.
            return new ProxyResult<FtpSetupDTO>(true, 200, ftpSetupDTO);
        }
    }
}
