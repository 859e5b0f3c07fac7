/*
 * Base for operations that switch the current zone's mode. The constructor picks the operation id
 * from the mode. OnBeforeEnqueue clones the zone data for Undo, resolves manual requests, and
 * stores the new mode locally with a fresh prediction. It must run before _DoRunAsync, which sends
 * both the new and the previous mode to the zone proxy. OnAfterEnqueue replaces pending reloads
 * and syncs with one merged sync.
 */
namespace BrineNex.Mobile.Core.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using BrineNex.Mobile.Communications.Proxies;
	using BrineNex.Mobile.Core;
	using BrineNex.Mobile.Entities;
	using BrineNex.Mobile.Entities.Repos;
	using UtilsLite;
	using UtilsLite.Diagnostics;
	using UtilsLite.Patterns;

	public abstract class SetZoneModeAsyncOperationBase : AsyncOperationBase, IResyncableOperation
	{
		public readonly Injectable<IZoneProxy> ZoneProxy = new Injectable<IZoneProxy>();
		public readonly Injectable<IPredictor> Predictor = new Injectable<IPredictor>();
		/// <summary>
		/// Not readonly: OnBeforeEnqueue may replace a manual request with Manual or ManualNight,
		/// and _DoRunAsync sends the replaced value.
		/// </summary>
		private eZoneMode m_newMode;
		private ZoneData m_prevZoneData;

		protected SetZoneModeAsyncOperationBase(AppStateSnapshot appState, eZoneMode newMode) : base(_OperationId(newMode), appState)
		{
			// Rejects values outside the declared eZoneMode members.
			Check.That<PreCondition>().WithId("160415111446").IsTrue(EnumHelper<eZoneMode>.Contains(newMode));

			m_newMode = newMode;
		}

		/// <summary>
		/// TimeProg maps to SetZoneAutoMode and Off to SetZoneOffMode; every other mode, for
		/// example ManualNight, maps to SetZoneManualMode.
		/// </summary>
		private static eOperationId _OperationId(eZoneMode zoneMode)
		{
			if (zoneMode == eZoneMode.TimeProg)
				return eOperationId.SetZoneAutoMode;

			if (zoneMode == eZoneMode.Off)
				return eOperationId.SetZoneOffMode;

			return eOperationId.SetZoneManualMode;
		}

		/// <summary>
		/// Performs the operation on the proxy/service.
		/// </summary>
		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			// m_prevZoneData is only set in OnBeforeEnqueue, so that must have run.
			Check.That<Assertion>().WithId("160415111613").IsNotNull(m_prevZoneData);

			var cancellationToken = m_cancellationTokenSource.Token;

			// Both the new mode and the mode held before the local change are sent.
			var result = await ZoneProxy._.SetMode(m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, m_newMode, m_prevZoneData.Mode.Value, cancellationToken);
			
			if (result.Success == false)
			{
				return ResultInfo.Failure();
			}

			return ResultInfo.Success();
		}

		/// <summary>
		/// Called just before enqueueing the operation in order to perform fast local persistence.
		/// </summary>
		internal override void OnBeforeEnqueue()
		{
			var zoneData = Database._.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

			m_prevZoneData = zoneData.Clone();

			if(m_newMode.IsManual())
			{
				//if manual mode is allowed use it, otherwise use timed manual
				if(zoneData.Mode.AllowedOptions.Contains(eZoneMode.Manual))
					m_newMode = eZoneMode.Manual;
				else
					m_newMode = eZoneMode.ManualNight;
			}

			zoneData.Mode.Value = m_newMode;
			// Any fireplace end time is cleared with the mode change before predicting.
			zoneData.FireplaceUntil = null;

			Predictor._.Predict(zoneData);
			Database._.ZoneData.AddOrUpdate(zoneData);
		}

		/// <summary>
		/// Called after enqueueing, to enable operations to handle queue changes.
		/// </summary>
		internal override void OnAfterEnqueue()
		{
			RemoveFromQueue(eOperationId.ReloadHomeData);
			var syncOperations = RemoveFromQueue(eOperationId.SynchronizeData).OfType<SynchronizeDataAsyncOperation>();
			// Queued SynchronizeData operations are merged into one that also syncs the next
			// change, manual, fireplace and timer items.
			var resultOp = new SynchronizeDataAsyncOperation(m_appState, _SyncItems);

			foreach(var op in syncOperations)
			{
				resultOp = resultOp.Merge(op);
			}
			OperationQueue._.Enqueue(resultOp);
		}

		/// <summary>
		/// Undo the local updates.
		/// </summary>
		internal override void Undo()
		{
			Database._.ZoneData.AddOrUpdate(m_prevZoneData);
		}

		//
		// IMessageBusMessage support.
		//

		public override bool HasTargetZone
		{
			get { return true; }
		}

		//
		// IResyncableOperation support.
		//

		private IEnumerable<eDataItemId> _SyncItems
		{
			get
			{
				yield return eDataItemId.NextChange;
				yield return eDataItemId.ManualModeTemp;
				yield return eDataItemId.Fireplace;
				yield return eDataItemId.TimerTemp;
			}
		}

		public Option<AsyncOperationBase> CreateResyncOperation()
		{
			// Resync always reloads the home data, flagged as coming from the user.
			return new ReloadHomeDataAsyncOperation(m_appState, fromUser: true);
		}

		public bool CanResync
		{
			get { return true; }
		}
	}
}
