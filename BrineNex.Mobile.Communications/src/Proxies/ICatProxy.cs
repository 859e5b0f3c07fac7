/*
 * Reads a gateway's Cat profile and sets its telemanagement, where a readOnly flag is the only
 * value passed.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;


namespace BrineNex.Mobile.Communications.Proxies
{
    public interface ICatProxy
    {
        Task<ProxyResult<CatProfileDTO>> GetProfile(AuthToken authToken, string gatewayId, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetTelemanagement(AuthToken authToken, string gatewayId, bool readOnly, CancellationToken cancellationToken);
    }
}
