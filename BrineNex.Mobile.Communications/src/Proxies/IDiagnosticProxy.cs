/*
 * Shared contract, letting the plain proxy and its token-renewing wrapper be swapped for each
 * other.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IDiagnosticProxy
    {
        Task<ProxyResult<FtpSetupDTO>> FtpSetup(AuthToken authToken, String name, CancellationToken cancellationToken);
    }
}
