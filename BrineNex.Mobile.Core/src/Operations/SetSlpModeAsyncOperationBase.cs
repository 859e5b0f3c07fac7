/*
 * Switches the SLP between manual, program and reduced (Disabled) modes with an optimistic local
 * update. OnBeforeEnqueue snapshots four SLP data items, writes the new mode locally and may raise
 * the comfort temperature. OnAfterEnqueue leaves a single merged synchronize operation in the
 * queue. _DoRunAsync later sends the changed items to the gateway. The snapshots are shared
 * between these steps, so OnBeforeEnqueue must run before _DoRunAsync. Resync reloads SLP and DHW
 * data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetSlpModeAsyncOperationBase : AsyncOperationBase, IResyncableOperation
	{
		private readonly eSlpManualOrProgram m_newMode;
		/// <summary>
		/// Stays zero unless OnBeforeEnqueue raised the comfort temperature, and _DoRunAsync treats
		/// a value above zero as the signal to send it.
		/// </summary>
		private decimal m_newComfortIfNeeded;
		/// <summary>
		/// The snapshot fields hold clones taken before the local edits, so they keep the gateway's
		/// last known values for the comparison and the set request.
		/// </summary>
		private DataItem m_prevProgOrManual;
		private DataItem m_prevOperMode;
		private DataItem m_prevComfortTemp;
		private DataItem m_prevEconomyTemp;

		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

		public SetSlpModeAsyncOperationBase(AppStateSnapshot appState, eSlpManualOrProgram newMode) : base(_OperationId(newMode), appState)
		{
			m_newMode = newMode;
		}

		/// <summary>
		/// Gives each mode its own operation id, and Disabled maps to the reduced-program id. Any
		/// other value throws.
		/// </summary>
		private static eOperationId _OperationId(eSlpManualOrProgram operMode)
		{
			switch (operMode)
			{
				case eSlpManualOrProgram.Manual: return eOperationId.SetSlpManual;
				case eSlpManualOrProgram.Program: return eOperationId.SetSlpProgram;
				case eSlpManualOrProgram.Disabled: return eOperationId.SetSlpProgramReduced;
				default: throw new ArgumentOutOfRangeException("operMode");
			}
		}

		internal override void OnBeforeEnqueue()
		{
			var gatewayId = m_appState.CurrentGatewayId;
			var progOrManualDataItem = Database._.DataItems.Get(gatewayId, 0, eDataItemId.SLPManualOrProgramming);
			var operModeDataItem = Database._.DataItems.Get(gatewayId, 0, eDataItemId.SLPOperMode);
			var comfortTempDataItem = Database._.DataItems.Get(gatewayId, 0, eDataItemId.SLPComfortTemperature);
			var economyTempDataItem = Database._.DataItems.Get(gatewayId, 0, eDataItemId.SLPEconomyTemperature);

			// The items are cloned before being mutated below, so the snapshots keep the unedited
			// values.
			m_prevProgOrManual = progOrManualDataItem.CloneMe();
			m_prevOperMode = operModeDataItem.CloneMe();
			m_prevComfortTemp = comfortTempDataItem.CloneMe();
			m_prevEconomyTemp = economyTempDataItem.CloneMe();

			// Whatever the new mode is, an operating mode that program mode does not support is
			// reset to 0 locally.
			if (m_prevOperMode.ValueAsEnum<eSlpOperMode>().IsNotSupportedByProgramMode()) operModeDataItem.Value = 0;
			progOrManualDataItem.Value = (int) m_newMode;
			// For example, with comfort 18 and economy 20, switching to Program sets comfort to 20
			// locally and remembers 20 so it can be sent later.
			if (m_newMode == eSlpManualOrProgram.Program && m_prevComfortTemp.Value < m_prevEconomyTemp.Value)
			{
				comfortTempDataItem.Value = economyTempDataItem.Value;
				m_newComfortIfNeeded = comfortTempDataItem.Value;
				Database._.DataItems.AddOrUpdate(comfortTempDataItem);
			}
			Database._.DataItems.AddOrUpdate(progOrManualDataItem);
			Database._.DataItems.AddOrUpdate(operModeDataItem);
		}

		internal override void OnAfterEnqueue()
		{
			// Pending synchronize operations are removed and merged with a new one for the SLP
			// items, so only one such sync remains queued.
			var itemsToSyncLastSetSlpModeOps = RemoveFromQueue(eOperationId.SynchronizeData);
			var itemsOfLastSetSlpModeOp = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
			foreach (var item in itemsToSyncLastSetSlpModeOps.OfType<SynchronizeDataAsyncOperation>()) itemsOfLastSetSlpModeOp = itemsOfLastSetSlpModeOp.Merge(item);
			OperationQueue._.Enqueue(itemsOfLastSetSlpModeOp);
		}

		private static IEnumerable<eDataItemId> _ItemsToSync
		{
			get
			{
				yield return eDataItemId.SLPManualOrProgramming;
				yield return eDataItemId.SLPOperMode;
				yield return eDataItemId.SLPComfortTemperatureFP;
				yield return eDataItemId.SLPComfortTemperature;
			}
		}

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			// The snapshot is null if OnBeforeEnqueue never ran.
			Check.That<Assertion>().WithId("160415111613").IsNotNull(m_prevProgOrManual);

			// The comparison uses the mode from before the local write, so no request is sent when
			// the mode did not actually change.
			if (((int) m_newMode) == (int) m_prevProgOrManual.Value) return ResultInfo.Success();
			var setDataItems = new List<SetDataItem>
			{
				SetDataItem.New(m_prevProgOrManual, (int) m_newMode)
			};
			if (m_newComfortIfNeeded > decimal.Zero) setDataItems.Add(SetDataItem.New(m_prevComfortTemp, m_newComfortIfNeeded));
			var cancellationToken = m_cancellationTokenSource.Token;
			var resultInfo = await DataItemService._.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, setDataItems, cancellationToken);
			if (!resultInfo.Success) return ResultInfo.Failure();

			return ResultInfo.Success();
		}

		public bool CanResync
		{
			get { return true; }
		}

		public override bool HasTargetZone
		{
			get { return false; }
		}

		/// <summary>
		/// Passing CacheExpirationPolicy.AlwaysExpired makes the reload ignore cached SLP and DHW
		/// data.
		/// </summary>
		Option<AsyncOperationBase> IResyncableOperation.CreateResyncOperation()
		{
			var plantFeatures = Database._.PlantFeatures.Get(m_appState.CurrentGatewayId);
			return ReloadSlpDhwDataAsyncOperation.Create(m_appState, plantFeatures, CacheExpirationPolicy.AlwaysExpired, true);
		}
	}
}
