/*
 * Checks that the server's time program for one program id matches the weekly plan that was stored
 * locally when the operation was enqueued. OnBeforeEnqueue takes that snapshot from the database
 * into m_weeklyPlan. _DoRunAsync later fetches the program through the time-program service and
 * compares the two, so it relies on OnBeforeEnqueue having run first. A failed fetch, a null
 * program or a differing plan all end the run as a failure.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Common.TimeProg;


namespace BrineNex.Mobile.Core.Operations
{
	public class SynchronizeTimeProgAsyncOperation : AsyncOperationBase
	{
		#region Services

		public readonly Injectable<ITimeProgService> TimeProgService = new Injectable<ITimeProgService>();

		#endregion


		internal SynchronizeTimeProgAsyncOperation(AppStateSnapshot appState, eProgId progId)
			: base(eOperationId.SynchronizeTimeProg, appState)
		{
			// Precondition: progId must be a defined eProgId value.
			Check.That<PreCondition>().WithId("161115103654").IsTrue(EnumHelper<eProgId>.Contains(progId));

			m_progId = progId;

			this.WithDefaultRunDelay();
		}


		private eProgId _ProgId
		{
			get { return m_progId; }
		}

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			CancellationToken cancellationToken = m_cancellationTokenSource.Token;

			IResultInfo<TimeProg> response = await TimeProgService.@_.GetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, _ProgId, CacheExpirationPolicy.AlwaysExpired, cancellationToken);
			if (!response.Success)
			{
				return ResultInfo.Failure("TimeProgService.GetTimeProgs failed (GW_{0}/{1})".FormatMe(m_appState.CurrentGatewayId, _ProgId));
			}

			// Checked after the awaited fetch, so a cancelled run throws here instead of going on
			// to compare plans.
			cancellationToken.ThrowIfCancellationRequested();

			TimeProg timeProg = response.Result;
			// A missing program is treated like a mismatch: both are logged as a warning and
			// returned as a failure.
			if ((timeProg == null) || !timeProg.WeeklyPlan.Equals(m_weeklyPlan))
			{
				string message = "\"TimeProg\" is different from the expected value (GW_{0}/{1})".FormatMe(m_appState.CurrentGatewayId, _ProgId);
				Logger.WriteWarning(message);

				return ResultInfo.Failure(message);
			}

			return ResultInfo.Success();
		}

		internal override void OnBeforeEnqueue()
		{
			TimeProg timeProg = Database.@_.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, _ProgId);

			// Expected plan, cloned from the local database at enqueue time and later compared
			// with the server result.
			m_weeklyPlan = timeProg.WeeklyPlan.Clone();
		}

		public override bool PerformsSynchronization
		{
			get { return true; }
		}

		public override bool HasTargetZone
		{
			// Only the Extra, Extra1 and Extra2 programs report no target zone.
			get { return !((m_progId == eProgId.Extra) || (m_progId == eProgId.Extra1) || (m_progId == eProgId.Extra2)); }
		}

		public override string AnalitycsEventName
		{
			get { return base.AnalitycsEventName + "_" + m_progId.AnalitycsEventSuffix(); }
		}

		public override bool ExplicitlyRequestedByUser
		{
			get { return false; }
		}


		#region Members

		private WeeklyPlan m_weeklyPlan;
		private readonly eProgId m_progId;

		#endregion
	}
}
