/*
 * Gets a gateway's error notification settings and sets its push and email flags. The setter also
 * returns a settings DTO instead of Null.
 */
using BrineNex.Common.Communications.Models.Remote;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
	public interface IErrorNotificationSettingsProxy
	{
        Task<ProxyResult<ErrorNotificationSettingsDTO>> GetErrorNotificationSettings(
            AuthToken authToken, string gatewayId,
            CancellationToken cancellationToken);

        Task<ProxyResult<ErrorNotificationSettingsDTO>> SetErrorNotificationSettings(
            AuthToken authToken, string gatewayId, bool pushNotification,
            bool emailNotification, CancellationToken cancellationToken);
	}
}
