/*
 * Answers requests for recent actions by forwarding them to a wrapped IActionProxy or, in demo
 * mode, by returning a canned list after an artificial wait. Demo mode is checked on every call,
 * so switching modes takes effect without rebuilding the object.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Demo.Infrastructure;
using UtilsLite.Diagnostics;

namespace BrineNex.Mobile.Demo
{
    public class ActionProxyDemo : ProxyDemoBase, IActionProxy
    {
        private readonly IActionProxy m_actionProxy;

        public ActionProxyDemo(IActionProxy actionProxy)
        {
            // The wrapped proxy must be present because every call outside demo mode is forwarded
            // to it.
            Check.That<PreCondition>()
                .WithId("161121125339")
                .IsNotNull(actionProxy);

            m_actionProxy = actionProxy;
        }

        internal IDemoObjMapper ObjMapper => DemoObjMapper._;

        public async Task<ProxyResult<IList<Common.Communications.Models.ActionDTO>>> GetMostRecent(AuthToken authToken, string gatewayId, int? zoneNum, int take, CancellationToken cancellationToken)
        {
            // The live path returns the inner proxy's result unchanged; in demo mode none of the
            // arguments, take included, shape the result.
            if (AppState._.DemoMode == false)
            {
                return await m_actionProxy.GetMostRecent(authToken, gatewayId, zoneNum, take, cancellationToken);
            }

            // Delay comes from the base class; if the token is cancelled during the wait, the
            // returned task ends cancelled and no list is built.
            await System.Threading.Tasks.TaskEx.Delay(Delay, cancellationToken);

            var actions = new List<Common.Communications.Models.ActionDTO>();
            
            // Date truncates to midnight UTC of the current day, so the six entries below fall at
            // 00:00:01 through 00:00:06 in ascending order.
            var now = DateTime.UtcNow.Date;

            actions.Add(new Common.Communications.Models.ActionDTO() { Kind = Common.Communications.Models.eActionKindDTO.BOILER_OFF, UtcTimestamp = now.AddSeconds(1) });
            actions.Add(new Common.Communications.Models.ActionDTO() { Kind = Common.Communications.Models.eActionKindDTO.BOILER_ON, UtcTimestamp = now.AddSeconds(2) });
            actions.Add(new Common.Communications.Models.ActionDTO() { Kind = Common.Communications.Models.eActionKindDTO.HOLIDAY_ON, UtcTimestamp = now.AddSeconds(3) });
            actions.Add(new Common.Communications.Models.ActionDTO() { Kind = Common.Communications.Models.eActionKindDTO.USER_MODEL_CHANGED, UtcTimestamp = now.AddSeconds(4) });
            actions.Add(new Common.Communications.Models.ActionDTO() { Kind = Common.Communications.Models.eActionKindDTO.TEMP_CHANGED, UtcTimestamp = now.AddSeconds(5) });
            actions.Add(new Common.Communications.Models.ActionDTO() { Kind = Common.Communications.Models.eActionKindDTO.SEQUENCE_FINISHED, UtcTimestamp = now.AddSeconds(6) });

            return new ProxyResult<IList<Common.Communications.Models.ActionDTO>>(
                success: true,
                statusCode: 200,
                result: actions);
        }
    }
}
