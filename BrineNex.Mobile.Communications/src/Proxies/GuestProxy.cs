/*
 * Reads, adds and removes the guests of a gateway through the guest/{gatewayId} endpoints. Each
 * call checks only that the auth token is present and authenticated; gatewayId and email are not
 * checked. The add and remove calls post the email as the request body.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class GuestProxy : ProxyBase, IGuestProxy
	{
		#region IGuestProxy Members

		public Task<ProxyResult<Null>> RemoveGuest(AuthToken authToken, CancellationToken cancellationToken, string gatewayId, string email)
		{
			Check.That<PreCondition>().WithId("180914120219").IsNotNull(authToken).WithId("180914120231").IsTrue(authToken.Authenticated);

			// gatewayId is inserted into the path as given, so a null or empty id still produces a
			// URL.
			IRestMethod<Null> method = Factory.Value.Create<Null>("guest/{0}/remove".FormatMe(gatewayId));
			// The email is lowercased before sending. A null email throws at ToLower before any
			// request is made.
			return method.ExecutePostAsync(authToken, email.ToLower(), cancellationToken);
		}

		public Task<ProxyResult<Null>> AddGuest(AuthToken authToken, CancellationToken cancellationToken, string gatewayId, string email)
		{
			Check.That<PreCondition>().WithId("180914120206").IsNotNull(authToken).WithId("180914120212").IsTrue(authToken.Authenticated);

			IRestMethod<Null> method = Factory.Value.Create<Null>("guest/{0}/add".FormatMe(gatewayId));
			// The email is lowercased the same way as in RemoveGuest.
			return method.ExecutePostAsync(authToken, email.ToLower(), cancellationToken);
		}

		public Task<ProxyResult<IList<GuestDTO>>> GetGuests(AuthToken authToken, CancellationToken cancellationToken, string gatewayId)
		{
			Check.That<PreCondition>().WithId("180914120237").IsNotNull(authToken).WithId("180914120244").IsTrue(authToken.Authenticated);

			string relativeUrl = "guest/{0}".FormatMe(gatewayId);
			IRestMethod<IList<GuestDTO>> method = Factory.Value.Create<IList<GuestDTO>>(relativeUrl);

			return method.ExecuteGetAsync(authToken, cancellationToken);
		}

		#endregion
	}
}
