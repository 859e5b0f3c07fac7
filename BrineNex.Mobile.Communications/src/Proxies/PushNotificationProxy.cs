/*
 * Posts an acknowledgement of a custom push message to the server.
 */
namespace BrineNex.Mobile.Communications.Proxies
{
	using Common.Communications.Models;
	using Infrastructure;
	using System.Threading;
	using System.Threading.Tasks;
	using UtilsLite;
	using UtilsLite.Diagnostics;
	using UtilsLite.Extensions;

	public class PushNotificationProxy : ProxyBase, IPushNotificationProxy
	{
		public Task<ProxyResult<Null>> AckCustomMessage(CustomMessageNotificationDTO data, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("160825131506").IsNotNull(data);

			string restSegment = "v2/pushNotifications/ackCustomMessage";
			// The request is sent with AuthToken.None, and the method takes no token parameter
			// from its caller.
			return Factory.Value.Create<Null>(restSegment).ExecutePostAsync(AuthToken.None, data, cancellationToken);
		}
	}
}
