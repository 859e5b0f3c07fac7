/*
 * Reads and writes the holiday settings of one zone, numbered 1 to 3, on a gateway. Both methods
 * check that the token is present and authenticated, that the gateway id is set and that the zone
 * number is in range. They then build the same "v2/remote/bsbHolidays/{gateway}/{zone}" path,
 * using GET to read the list and POST to write. SetHoliday posts the new and old holiday together
 * with the zone's current mode and cooling flag, which it reads from prevZoneData.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Infrastructure;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class BsbHolidayProxy : ProxyBase, IBsbHolidayProxy
    {
        #region IBsbHolidayProxy Implementation

        public Task<ProxyResult<List<BsbHolidayDTO>>> GetHolidays(AuthToken authToken, string gatewayId, int zoneNum, CancellationToken cancellationToken)
        {
            // A zoneNum outside 1 to 3 fails the last check, so a call with 0 or 4 never builds a
            // URL or reaches the server.
            Check.That<PreCondition>()
                .WithId( "161102111841" ).IsNotNull( authToken )
                .WithId( "161102111846" ).IsTrue( authToken.Authenticated )
                .WithId( "161102111848" ).IsNotNullOrEmpty( gatewayId )
                .WithId( "161102111852" ).IsTrue( zoneNum >= 1 && zoneNum <= 3 );

            // For gateway "gw1" and zone 2 the path becomes "v2/remote/bsbHolidays/gw1/2";
            // SetHoliday builds the same path and posts to it.
            var url = "v2/remote/bsbHolidays/{0}/{1}".FormatMe( gatewayId, zoneNum );
            
            return Factory._.Create<List<BsbHolidayDTO>>( url )
                            .ExecuteGetAsync( authToken, cancellationToken );
        }

        public Task<ProxyResult<Null>> SetHoliday(AuthToken authToken, string gatewayId, int zoneNum, BsbHolidayDTO newValue, BsbHolidayDTO oldValue, BsbZoneData prevZoneData, CancellationToken cancellationToken)
        {
            // prevZoneData is not in these checks, but the request body reads
            // prevZoneData.Mode.Value and IsCoolingActive, so callers must pass it non-null with
            // Mode holding a value.
            Check.That<PreCondition>()
                .WithId( "161102111926" ).IsNotNull( authToken )
                .WithId( "161102111929" ).IsTrue( authToken.Authenticated )
                .WithId( "161102111934" ).IsNotNullOrEmpty( gatewayId )
                .WithId( "161102111951" ).IsTrue( zoneNum >= 1 && zoneNum <= 3 )
                .WithId( "161102111938" ).IsNotNull( newValue )
                .WithId( "161102111941" ).IsNotNull( oldValue );

            var url = "v2/remote/bsbHolidays/{0}/{1}".FormatMe(gatewayId, zoneNum);
            var method = Factory._.Create<Null>(url);
            // The body carries the zone's mode, mapped to the DTO enum, and its cooling flag
            // alongside the holiday values.
            var requestDto = new BsbSetHolidayRequestDTO
                        {
                            CurrentZoneMode = prevZoneData.Mode.Value.Map().To<eBsbZoneModeDTO>(),
                            IsCoolingActive = prevZoneData.IsCoolingActive
                        };
            // Both the new and the old holiday go into the request, so the server receives the
            // change as an old-to-new pair rather than a bare value.
            requestDto.WithNewValue(newValue).WithOldValue(oldValue);
            return method.ExecutePostAsync( authToken, requestDto, cancellationToken );
        }

        #endregion
    }
}
