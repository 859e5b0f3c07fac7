/*
 * Refreshes one time program for the snapshot's current gateway through the time-program service,
 * passing the caller's cache expiration policy. The constructor checks its inputs and records the
 * gateway's plant mode. Running performs one fetch and turns its outcome into success, or into a
 * failure message that names the gateway and the program.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using System;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite;
using System.Threading;

namespace BrineNex.Mobile.Core.Operations
{
    public class ReloadTimeProgAsyncOperation : AsyncOperationBase
    {
        readonly ICacheExpirationPolicy m_policy;
        readonly bool m_requestedByUser;
        readonly eProgId m_progId;
        readonly ePlantMode m_plantMode;

        [Inject]
        public ITimeProgService TimeProgService {get; set;}

        [Inject]
        public IAppEnvironment AppEnvironment {get; set;}

        public ReloadTimeProgAsyncOperation(AppStateSnapshot appState, bool requestedByUser, eProgId progId, ICacheExpirationPolicy policy)
        :base(eOperationId.ReloadTimeProg,appState)
        {
            // Fails the precondition when policy is null or when progId is not a defined eProgId
            // value.
            Check.That<PreCondition>()
                 .WithId("160526114922").IsNotNull(policy)
                 .WithId("160920133827").IsTrue(EnumHelper<eProgId>.Contains(progId));

            // Stored plant data is read at construction time, so the gateway must already have a
            // PlantData entry with a plant mode value.
            m_plantMode = Database.PlantData.Get(appState.CurrentGatewayId).PlantMode.Value;
            m_policy = policy;
            m_requestedByUser = requestedByUser;
            m_progId = progId;
        }

        protected async override Task<IResultInfo<Null>> _DoRunAsync()
        {
            CancellationToken ct = default(CancellationToken);
            for (; ; )
            {
                ct = m_cancellationTokenSource.Token;
                // The loop body runs once. The returned list is not used here: only result.Success
                // decides between the success return and the break to the failure below.
                IResultInfo<IList<TimeProg>> result = await TimeProgService.GetTimeProgs(m_appState.AuthToken, m_appState.CurrentGatewayId, EnumerableEx.Enumerate(m_progId), m_policy, ct);
                if (!result.Success)
                    break;

                return ResultInfo.Success();
            }
            return ResultInfo.Failure(StringEx.FormatMe("TimeProgService.GetTimeProgs failed (GW_{0}/{1})", m_appState.CurrentGatewayId, m_progId));
        }

        internal override void OnBeforeEnqueue()
        {
        }

        public override bool ExplicitlyRequestedByUser
        {
            get { return m_requestedByUser; }
        }
    }
}
