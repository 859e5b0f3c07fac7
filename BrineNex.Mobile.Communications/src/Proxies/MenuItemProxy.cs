/*
 * Builds the web requests that read and change a gateway's menu item values, and returns the
 * pending result from Factory._ without awaiting it. Get sends a GET to the gateway's menuItems
 * path with a query string naming the requested items, the culture and the measurement-system
 * setting. Set posts a dictionary of changes keyed by menu item. Both first check that the token
 * is present and authenticated and that gatewayId is non-empty.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Infrastructure;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class MenuItemProxy : ProxyBase, IMenuItemProxy
    {
        public Task<ProxyResult<List<MenuItemInfoDTO>>> Get(AuthToken authToken, string gatewayId, IEnumerable<eMenuItemDTO> menuItems, CultureInfo cultureInfo, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("171017092739").IsNotNull(authToken)
                .WithId("171017092742").IsTrue(authToken.Authenticated)
                .WithId("171017092746").IsNotNullOrEmpty(gatewayId);
            // The query string is built by chaining onto QueryStringBuilder() and is appended
            // straight after the gateway id.
            var uri = $"v2/menuItems/{gatewayId}{QueryStringBuilder().MenuItems(menuItems).Culture(cultureInfo).UsMeasurementSystem(UsMeasurementSystem)}";
            return Factory._.Create<List<MenuItemInfoDTO>>(uri: uri).ExecuteGetAsync(authToken, cancellationToken);
        }

        public Task<ProxyResult<Null>> Set(AuthToken authToken, string gatewayId, Dictionary<eMenuItemDTO, ChangeValueDTO<decimal>> values, CancellationToken cancellationToken)
        {
            Check.That<PreCondition>()
                .WithId("171017105836").IsNotNull(authToken)
                .WithId("171017105839").IsTrue(authToken.Authenticated)
                .WithId("171017105842").IsNotNullOrEmpty(gatewayId)
                .WithId("171017110043").IsNotNull(values);
            // An empty dictionary sends nothing and yields an already-completed success with
            // status 200.
            if (values.IsEmpty())
            {
                return TaskEx.FromResult(new ProxyResult<Null>(success: true, statusCode: 200, result: Null.Instance));
            }
            // Only the measurement-system flag goes into the query here, because the items to
            // change travel as the keys of the posted body.
            var uri = $"v2/menuItems/{gatewayId}{QueryStringBuilder().UsMeasurementSystem(UsMeasurementSystem)}";
            return Factory._.Create<Null>(uri: uri).ExecutePostAsync(authToken, values, cancellationToken);
        }
    }
}
