/*
 * Builds REST requests for a gateway's cat profile and telemanagement setting through the shared
 * factory. Each request carries the caller's token and cancellation token.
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

	public class CatProxy : ProxyBase, ICatProxy
	{
		public Task<ProxyResult<CatProfileDTO>> GetProfile(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
		{
			// The token must be non-null and already authenticated, and gatewayId must be
			// non-empty, before any request is built.
			Check.That<PreCondition>()
				.WithId("710201000444").IsNotNull(authToken)
				.WithId("710201000445").IsTrue(authToken.Authenticated)
				.WithId("710201000446").IsNotNullOrEmpty(gatewayId);

			// For gatewayId "gw1" this gives "v2/cats/gw1/getOrNull"; the id is placed into the
			// path as given.
			string restSegment = $"v2/cats/{gatewayId}/getOrNull";
			return Factory.Value.Create<CatProfileDTO>(restSegment).ExecuteGetAsync(authToken, cancellationToken);
		}

		public Task<ProxyResult<Null>> SetTelemanagement(AuthToken authToken, string gatewayId, bool readOnly, CancellationToken cancellationToken)
		{
			// These are the same three preconditions as GetProfile, with their own ids.
			Check.That<PreCondition>()
				.WithId("710201000447").IsNotNull(authToken)
				.WithId("710201000448").IsTrue(authToken.Authenticated)
				.WithId("710201000449").IsNotNullOrEmpty(gatewayId);

			string restSegment = $"v2/cats/{gatewayId}/telemanagement";
			// The readOnly flag is sent as the POST body.
			return Factory.Value.Create<Null>(restSegment).ExecutePostAsync(authToken, readOnly, cancellationToken);
		}
	}
}
