/*
 * Submits a Gw registration request DTO together with an app id, authorized by the auth token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IGwRegistrationProxy
    {
        Task<ProxyResult<Null>> Register(AuthToken authToken, GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken);
    }
}
