/*
 * Sends remote-control requests for one gateway. AcceptRequest and RejectRequest each post an
 * empty body to a path made of the gateway id, the requestedOn value and an accept or reject
 * segment. Get reads the gateway's current remote-control state with a GET. Each method checks the
 * token and returns the unawaited task from Factory._.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class RemoteControlProxy : ProxyBase, IRemoteControlProxy
    {
        /// <summary>
        /// The accept call expects an AcceptedRemoteControlRequestDTO back from the post.
        /// </summary>
        public Task<ProxyResult<AcceptedRemoteControlRequestDTO>> AcceptRequest(AuthToken authToken, string gatewayId, long requestedOn, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("170913144725").IsNotNull(authToken)
                .WithId("170913144732").IsTrue(authToken.Authenticated)
                .WithId("170913144738").IsNotNullOrEmpty(gatewayId);
            // requestedOn goes into the path as the second segment, so the request being answered
            // is named in the URI rather than in the body.
            var uri = "v2/remoteControl/{0}/{1}/accept".FormatMe(gatewayId, requestedOn);
            return Factory._.Create<AcceptedRemoteControlRequestDTO>(uri: uri).ExecutePostAsync(authToken, Null.Instance, cancellationToken);
        }

        /// <summary>
        /// The reject call sends the same kind of empty post and expects no result value, only the
        /// status.
        /// </summary>
        public Task<ProxyResult<Null>> RejectRequest(AuthToken authToken, string gatewayId, long requestedOn, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("170913145138").IsNotNull(authToken)
                .WithId("170913145144").IsTrue(authToken.Authenticated)
                .WithId("170913145152").IsNotNullOrEmpty(gatewayId);
            var uri = "v2/remoteControl/{0}/{1}/reject".FormatMe(gatewayId, requestedOn);
            return Factory._.Create<Null>(uri: uri).ExecutePostAsync(authToken, Null.Instance, cancellationToken);
        }

        /// <summary>
        /// Get checks only that the token is present and authenticated before building its path
        /// from gatewayId.
        /// </summary>
        public Task<ProxyResult<RemoteControlDTO>> Get(AuthToken authToken, string gatewayId, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("170710145836").IsNotNull(authToken)
                .WithId("170710145839").IsTrue(authToken.Authenticated);
            var uri = @"v2/remoteControl/{0}".FormatMe(gatewayId);
            return Factory._.Create<RemoteControlDTO>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }
    }
}
