/*
 * Fetches FTP setup data for a name over REST: the auth token must be non-null, the name is placed
 * in a query string, and a GET runs through a method built by the factory passed to ProxyBase.
 */
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using UtilsLite.Diagnostics;
using System;
using System.Threading;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class DiagnosticProxy : ProxyBase, IDiagnosticProxy
    {

        public DiagnosticProxy(IRestMethodFactory factory, IHttpUtils httpUtils)
            : base(factory, httpUtils)
        {
        }

        public Task<ProxyResult<FtpSetupDTO>> FtpSetup(AuthToken authToken, String name, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>().WithId("710201000450").IsNotNull(authToken);
            var queryString = QueryStringBuilder().Name(name);
            var restMethod = m_factory.Create<FtpSetupDTO>("diagnostic/ftpSetup" + queryString);
            // The task is returned unawaited, so any failure surfaces where the caller awaits it.
            return restMethod.ExecuteGetAsync(authToken, cancellationToken);
        }
    }
}
