/*
 * Fetches the most recent actions recorded for a gateway, optionally limited to one zone, with an
 * authenticated GET over a secure connection.
 */
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class ActionProxy : ProxyBase, IActionProxy
    {
        public Task<ProxyResult<IList<ActionDTO>>> GetMostRecent(AuthToken authToken, string gatewayId, int? zoneNum, int take,
            CancellationToken cancellationToken)
        {
            // The token must be non-null with a non-blank value, and gatewayId must be non-empty.
            // zoneNum is either absent or in 1..6, so 0 or 7 fail here before any request is
            // built.
            Check.That<PreCondition>().WithId("161027172011").IsNotNull(authToken)
                .WithId("161027172015").IsTrue(authToken.Authenticated)
                .WithId("161027172018").IsNotNullOrEmpty(gatewayId)
                .WithId("161027172021").IsTrue(!zoneNum.HasValue || (zoneNum.Value >= 1 && zoneNum.Value <= 6));

            var queryString = this.QueryStringBuilder();
            queryString.AddTake(take);
            if (zoneNum != null) queryString.ZoneNum(zoneNum.Value);

            // gatewayId is placed into the path and the query string, holding take and the
            // optional zone, is appended after it.
            var relativeUrl = "v2/remote/actions/{0}/mostRecent".FormatMe(gatewayId) + queryString;

            IRestMethod<IList<ActionDTO>> method = ((IRestMethodFactory)this.Factory.Value).Create<IList<ActionDTO>>(relativeUrl, secure:true);
            return method.ExecuteGetAsync(authToken, cancellationToken);
        }
    }
}
