/*
 * Reads and writes a plant's error notification settings through the remote API. Both methods
 * build the same plant-scoped path from gatewayId, get a request object from the shared Factory,
 * and return its task without awaiting it, so callers receive the ProxyResult directly.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class ErrorNotificationSettingsProxy : ProxyBase, IErrorNotificationSettingsProxy
    {
        public Task<ProxyResult<ErrorNotificationSettingsDTO>> GetErrorNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            string uri = "v2/remote/plants/{0}/errorNotificationSettings".FormatMe(gatewayId);
            return Factory.Value.Create<ErrorNotificationSettingsDTO>(uri, false).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<ErrorNotificationSettingsDTO>> SetErrorNotificationSettings(AuthToken authToken, string gatewayId, bool pushNotification, bool emailNotification, CancellationToken cancellationToken)
        {
            // The signature takes pushNotification before emailNotification, but the DTO assigns
            // email first, so callers should match these arguments by name rather than by
            // position.
            var dto = new ErrorNotificationSettingsDTO()
            {
                NotifyErrorsByEmail = emailNotification,
                NotifyErrorsByPush = pushNotification
            };
            string uri = "v2/remote/plants/{0}/errorNotificationSettings".FormatMe(gatewayId);
            return Factory.Value.Create<ErrorNotificationSettingsDTO>(uri, false).ExecutePostAsync<ErrorNotificationSettingsDTO>(authToken, dto, cancellationToken);
        }
    }
}
