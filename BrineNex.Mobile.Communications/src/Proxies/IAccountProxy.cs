/*
 * Account calls: login (async with a request DTO, or blocking with raw credentials and a secure
 * flag), terms acceptance, fetching the account, and recording a mobile app session. Calls with no
 * payload return a ProxyResult of Null.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IAccountProxy
    {
        Task<ProxyResult<LoginResultDTO_V2>> Login(LoginRequestDTO request, bool secure, CancellationToken cancellationToken);
        ProxyResult<LoginResultDTO_V2> LoginSync(string usr, string pwd, bool secure);
        Task<ProxyResult<Null>> AcceptGdprTermsAndConds(AuthToken authToken, CancellationToken cancellationToken);
        Task<ProxyResult<AccountDTO>> GetMyAccount(AuthToken authToken, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> NewMobileAppUserSession(AuthToken authToken, NewMobileAppUserSessionDTO session, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> AcceptCountrySpecificTermsAndConds(AuthToken authToken, CancellationToken cancellationToken);
    }
}
