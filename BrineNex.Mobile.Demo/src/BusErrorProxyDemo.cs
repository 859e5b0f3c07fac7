/*
 * Wraps a real bus error proxy and swaps in canned demo data when the app is in demo mode. Each
 * call checks the demo flag first: with it off, the call and its arguments are passed unchanged to
 * the wrapped proxy. With it on, the error list and history are filled only when the environment
 * classifies the most recent login's user name as an error user; otherwise they come back empty.
 * Every demo reply waits for the inherited Delay before returning a successful 200 result.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Demo
{
    
    /* ============================================================================================= */

    public class BusErrorProxyDemo : ProxyDemoBase , IBusErrorProxy
    {
        /// <summary>
        /// Used for every call while demo mode is off; the constructor check keeps it from ever
        /// being null.
        /// </summary>
        private readonly IBusErrorProxy m_busErrorProxy;
        
        /* ============================================================================================= */

        public BusErrorProxyDemo(IBusErrorProxy busErrorProxy) 
        {
            // Rejects a null proxy when the object is built, so the forwarding branches never have
            // to handle a missing target.
            Check.That<PreCondition>().WithId("150903165410").IsNotNull(busErrorProxy);
            m_busErrorProxy = busErrorProxy;
        }            
        
        /* ============================================================================================= */

        public async Task<ProxyResult<List<BusErrorDTO>>> All(AuthToken authToken, string gatewayId, CultureInfo systemCulture, CancellationToken cancellationToken)
        {
            // The flag is read on each call, so switching demo mode takes effect at once without
            // rebuilding this object.
            if (!AppState.Value.DemoMode) return await m_busErrorProxy.All(authToken, gatewayId, systemCulture, cancellationToken);

            var result = new List<BusErrorDTO>();
            // With no stored login the name falls back to an empty string, and that is what gets
            // checked.
            var login = Database.Value.Logins.TryGetMostRecent();
            var name = login == null ? string.Empty : login.UserName;

            if (Environment.Value.IsErrorUser(name))
            {
                // One blocking, non-resettable fault stamped at 08:00 of the current UTC date; if
                // the clock reads 14:30 UTC, the timestamp is 08:00 UTC on that same day.
                var dto = new BusErrorDTO
                {
                    ErrorDescription = "Overheat",
                    FaultCode        = "101",
                    FaultIndex       = 0,
                    Multiplicity     = 0,
                    GatewayId        = AppState.Value.CurrentGatewayId,
                    Priority         = 2,
                    UtcTimestamp     = Clock.Value.UtcNow.Date.AddHours(8),
                    IsBlocking       = true,
                    IsResettable     = false
                };
                result.Add(dto);
            }
            // Simulates network latency; the token is passed on, so cancelling ends the wait
            // before any result is built.
            await TaskEx.Delay(Delay, cancellationToken);
            // Reported as a success with status 200 even when the list is empty, so demo callers
            // never see a failure.
            return new ProxyResult<List<BusErrorDTO>>(true, 200, result);
        }

        /* ============================================================================================= */

        public async Task<ProxyResult<Null>> Reset(AuthToken authToken, string gatewayId, int faultIndex, byte multiplicity, CancellationToken cancellationToken)
        {
            // Nothing is stored in demo mode, so after a reset the next call to All still returns
            // the same fault.
            if (!AppState.Value.DemoMode) return await m_busErrorProxy.Reset(authToken, gatewayId, faultIndex, multiplicity, cancellationToken);
            
            await TaskEx.Delay(Delay, cancellationToken);
            return new ProxyResult<Null>(true, 200, Null.Instance);
        }
        
        /* ============================================================================================= */

        public async Task<ProxyResult<List<ErrorEventDTO>>> History(AuthToken authToken, string gatewayId, CultureInfo systemCulture, CancellationToken cancellationToken)
        {
            if (!AppState.Value.DemoMode) return await m_busErrorProxy.History(authToken, gatewayId, systemCulture, cancellationToken);

            var result = new List<ErrorEventDTO>();
            var login = Database.Value.Logins.TryGetMostRecent();
            var name = login == null ? string.Empty : login.UserName;

            if (Environment.Value.IsErrorUser(name))
            {
                // Midnight of the current UTC date; the events below fall at 8, 4, 6 and 3 hours
                // after it, in that order, so the list is not sorted by time.
                var now = Clock.Value.UtcNow.Date;
                result.Add(new ErrorEventDTO
                           {
                               ErrorDescription = "Overheat",
                               GatewayId        = AppState.Value.CurrentGatewayId,
                               UtcTime          = now.AddHours(8),
                               Eventkind        = eErrorEventKindDTO.Start,
                               ErrorCode        = "101"
                           });
                result.Add(new ErrorEventDTO
                           {
                               ErrorDescription = "Error to the valve",
                               GatewayId        = AppState.Value.CurrentGatewayId,
                               UtcTime          = now.AddHours(4),
                               Eventkind        = eErrorEventKindDTO.End,
                               ErrorCode        = "104"
                           });
                result.Add(new ErrorEventDTO
                           {
                               ErrorDescription = "Overheat",
                               GatewayId        = AppState.Value.CurrentGatewayId,
                               UtcTime          = now.AddHours(6),
                               Eventkind        = eErrorEventKindDTO.Reset,
                               ErrorCode        = "101"
                           });
                result.Add(new ErrorEventDTO
                           {
                               ErrorDescription = "Overheat 2",
                               GatewayId        = AppState.Value.CurrentGatewayId,
                               UtcTime          = now.AddHours(3),
                               Eventkind        = eErrorEventKindDTO.Start,
                               ErrorCode        = "101"
                           });
                // Copies UtcTime into LocalTime unchanged, so demo local times equal UTC;
                // systemCulture is not used on this path.
                result.Each(x=> x.LocalTime = x.UtcTime);
            }
            // Waits the same inherited Delay as the other demo replies and honours cancellation
            // the same way.
            await TaskEx.Delay(Delay, cancellationToken);
            return new ProxyResult<List<ErrorEventDTO>>(true, 200, result);
        }
        
        /* ============================================================================================= */
    }
}
