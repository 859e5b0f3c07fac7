/*
 * Registers a gateway by posting the request DTO to v2/gwRegistrations. The caller's appId goes
 * into the query string, and the call checks only that the token and the request are not null.
 */
using System.Threading;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models;

namespace BrineNex.Mobile.Communications.Proxies
{
	public class GwRegistrationProxy : ProxyBase, IGwRegistrationProxy
	{
		#region Implementation of IGwRegistrationProxy

		public Task<ProxyResult<Null>> Register(AuthToken authToken, GwRegistrationRequestDTO request, string appId, CancellationToken cancellationToken)
		{
			Check.That<PreCondition>().WithId("150707111129").IsNotNull(authToken).WithId("150707111148").IsNotNull(request);

			// The appId is added through the query string builder, which is then appended to the
			// path as text.
			var queryStringBuilder = QueryStringBuilder().AppId(appId);
			var method = Factory.Value.Create<Null>("v2/gwRegistrations" + queryStringBuilder);
			return method.ExecutePostAsync(authToken, request, cancellationToken);
		}

		#endregion
	}
}
