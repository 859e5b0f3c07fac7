/*
 * Lists a gateway's current bus errors and its error history, both taking the system culture. It
 * resets one fault identified by its index and a byte multiplicity.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IBusErrorProxy
    {
        Task<ProxyResult<List<BusErrorDTO>>> All(AuthToken authToken, string gatewayId, CultureInfo systemCulture, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId, int faultIndex, byte multiplicity, CancellationToken cancellationToken);
        Task<ProxyResult<List<ErrorEventDTO>>> History(AuthToken authToken, string gatewayId, CultureInfo systemCulture, CancellationToken cancellationToken);
    }
}
