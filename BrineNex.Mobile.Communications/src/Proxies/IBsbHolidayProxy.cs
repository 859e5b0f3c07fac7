/*
 * Reads a zone's holiday list for a gateway and writes one holiday. The setter takes the new
 * value, the previous value and the zone's prior data together.
 */
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Entities;
using UtilsLite;
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Proxies
{
    public interface IBsbHolidayProxy
    {
        Task<ProxyResult<List<BsbHolidayDTO>>> GetHolidays (AuthToken authToken, string gatewayId, int zoneNum, CancellationToken cancellationToken);
        Task<ProxyResult<Null>> SetHoliday(AuthToken authToken, string gatewayId, int zoneNum, BsbHolidayDTO newValue, BsbHolidayDTO oldValue, BsbZoneData prevZoneData,  CancellationToken cancellationToken);
    }
}
