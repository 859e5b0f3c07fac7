/*
 * Reads info for selected menu items of a gateway in a given culture. It writes several at once,
 * each item mapped to a ChangeValueDTO of decimal.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using UtilsLite;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IMenuItemProxy
    {
        Task<ProxyResult<List<MenuItemInfoDTO>>> Get(AuthToken authToken, string gatewayId, IEnumerable<eMenuItemDTO> menuItems, CultureInfo cultureInfo, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> Set(AuthToken authToken, string gatewayId, Dictionary<eMenuItemDTO, ChangeValueDTO<decimal>> values, CancellationToken cancellationToken);
    }
}
