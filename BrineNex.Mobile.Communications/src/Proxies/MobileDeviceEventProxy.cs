/*
 * Reports a mobile device event by posting the request DTO to mobileDeviceEvents/notifyEvent.
 * Before the request is built, the call checks only that the token and the request are not null.
 */
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class MobileDeviceEventProxy : ProxyBase, IMobileDeviceEventProxy
	{
		#region Implementation of IMobileDeviceEventProxy

		public Task<ProxyResult<Null>> NotifyEvent(AuthToken authToken, MobileDeviceEventDTO request, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("150707111129").IsNotNull(authToken).WithId("150707111148").IsNotNull(request);

			var method = Factory.Value.Create<Null>("mobileDeviceEvents/notifyEvent");
			return method.ExecutePostAsync(authToken, request, cancellationToken);
		}

		#endregion
	}
}
