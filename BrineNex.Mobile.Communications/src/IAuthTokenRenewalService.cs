/*
 * Renews an auth token for a user name, either blocking or as a cancellable task.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrineNex.Mobile.Communications
{
    public interface IAuthTokenRenewalService
    {
        string TryRenew(string userName);
        Task<string> TryRenewAsync(string userName, CancellationToken cancellationToken);
    }
}
