/*
 * Fetches a TokenDto and, given a token string, the planned maintenance status. Neither call takes
 * an AuthToken.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities.Dtos;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface ISyvonoServiceStatus
    {
        Task<ProxyResult<TokenDto>> TokenAsync(CancellationToken cancellationToken);
        Task<ProxyResult<PlannedMaintenanceDto>> StatusAsync(string token, CancellationToken cancellationToken);
    }
}
