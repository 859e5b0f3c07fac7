/*
 * Sends an edited weekly time program to the gateway after updating local data optimistically.
 * OnBeforeEnqueue snapshots the stored program and the current zone data, writes the new plan and
 * runs the predictor on the zone data. Undo puts those snapshots back. OnAfterEnqueue drops
 * pending recommendation operations and merges pending synchronize operations into one that
 * includes current temperature. It then queues a time program sync. _DoRunAsync packs the plan
 * into a DTO and sends it, while resync reloads the program and ignores the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using BrineNex.Common.Communications.Models.Remote.TimeProg;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetTimeProgAsyncOperation : AsyncOperationBase, IResyncableOperation, ITimeProgOperation
	{
		private readonly WeeklyPlan m_newWeeklyPlan;
		private readonly eProgId m_progId;
		private ZoneData m_prevZoneData;
		private TimeProg m_prevTimeProg;
		public readonly Injectable<ITimeProgProxy> TimeProgProxy = new Injectable<ITimeProgProxy>();
		public readonly Injectable<IPredictor> Predictor = new Injectable<IPredictor>();

		public SetTimeProgAsyncOperation(AppStateSnapshot appState, TimeProg timeProg) : base(eOperationId.SetTimeProg, appState)
		{
			Check.That<PreCondition>().WithId("160415170631").IsNotNull(timeProg);
			// The plan is cloned so later changes to the caller's object do not reach this
			// operation. Pilot extras are marked Manual only in this copy.
			m_newWeeklyPlan = timeProg.WeeklyPlan.Clone();
			if (m_newWeeklyPlan.PilotExtras != null) m_newWeeklyPlan.PilotExtras.ProgType = PilotExtras.eProgType.Manual;
			m_progId = timeProg.ProgId;
		}

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			var cancellationToken = m_cancellationTokenSource.Token;
			// The weekly plan is packed first, then mapped onto a new DTO for the proxy call.
			var packedWeeklyPlanDTO = ObjMapper._.Map(PackedWeeklyPlan.FromWeeklyPlan(m_newWeeklyPlan), new PackedWeeklyPlanDTO());
			var resultInfo = await TimeProgProxy._.SetTimeProg(m_appState.AuthToken, m_appState.CurrentGatewayId, m_progId, packedWeeklyPlanDTO, cancellationToken);
			if (!resultInfo.Success) return ResultInfo.Failure();

			return ResultInfo.Success();
		}

		internal override void OnBeforeEnqueue()
		{
			var prevTimeProg = Database._.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, m_progId);
			var prevZoneData = Database._.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

			// These snapshots serve Undo and are taken before the stored objects are changed
			// below.
			m_prevTimeProg = prevTimeProg.Clone();
			m_prevZoneData = prevZoneData.Clone();

			// A further clone is stored, so the database never shares m_newWeeklyPlan itself.
			prevTimeProg.WeeklyPlan = m_newWeeklyPlan.Clone();
			Database._.TimeProgs.AddOrUpdate(prevTimeProg);

			// The predictor runs on the zone data after the new plan is stored, and the result is
			// saved back.
			Predictor._.Predict(prevZoneData);
			Database._.ZoneData.AddOrUpdate(prevZoneData);
		}

		internal override void OnAfterEnqueue()
		{
			// Recommendation operations still queued are discarded once a program has been set
			// explicitly.
			RemoveFromQueue(eOperationId.TryToReccomendTimeProg);
			var lastTimeProgDataItemOps = RemoveFromQueue(eOperationId.SynchronizeData);
			var setTimeProgsMostRecentDataItemsOp = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
			foreach (var item in lastTimeProgDataItemOps.OfType<SynchronizeDataAsyncOperation>()) setTimeProgsMostRecentDataItemsOp = setTimeProgsMostRecentDataItemsOp.Merge(item);
			OperationQueue._.Enqueue(setTimeProgsMostRecentDataItemsOp);
			// Queued after the data sync so the stored program is refreshed from the gateway.
			OperationQueue._.Enqueue(new SynchronizeTimeProgAsyncOperation(m_appState, m_progId));
		}

		private static IEnumerable<eDataItemId> _ItemsToSync
		{
			get
			{
				yield return eDataItemId.CurrentTemperature;
			}
		}

		internal override void Undo()
		{
			Database._.ZoneData.AddOrUpdate(m_prevZoneData);
			Database._.TimeProgs.AddOrUpdate(m_prevTimeProg);
		}

		/// <summary>
		/// DHW programs are not tied to a zone, and every other program targets one.
		/// </summary>
		public override bool HasTargetZone { get { return m_progId != eProgId.Dhw; } }
		/// <summary>
		/// The program's suffix keeps analytics events separate for each program.
		/// </summary>
		public override string AnalitycsEventName { get { return base.AnalitycsEventName + "_" + m_progId.AnalitycsEventSuffix(); } }

		public Option<AsyncOperationBase> CreateResyncOperation()
		{
			return new ReloadTimeProgAsyncOperation(m_appState, m_progId, CacheExpirationPolicy.AlwaysExpired, true);
		}

		public bool CanResync
		{
			get { return true; }
		}

		public eProgId ProgId
		{
			get { return m_progId; }
		}
	}
}
