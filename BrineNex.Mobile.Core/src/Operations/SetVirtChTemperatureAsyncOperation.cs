/*
 * Changes a virtual zone's temperature set point, either the single knob item or both the comfort
 * and economy temperatures at once. OnBeforeEnqueue must run first: it captures the previous zone
 * data and data items, writes the new values to the local database and reruns the predictor.
 * _DoRunAsync then sends the new values to the gateway, OnAfterEnqueue folds pending data syncs
 * into one covering the touched items, and Undo writes the captured state back.
 */
namespace BrineNex.Mobile.Core.Operations
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Threading.Tasks;
	using BrineNex.Mobile.Communications.Proxies;
	using BrineNex.Mobile.Core;
	using BrineNex.Mobile.Core.Services;
	using BrineNex.Mobile.Entities;
	using BrineNex.Mobile.Entities.Repos;
	using UtilsLite;
	using UtilsLite.Diagnostics;
	using UtilsLite.Extensions;
	using UtilsLite.Patterns;

	public class SetVirtChTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
	{
		public readonly Injectable<IPredictor> Predictor = new Injectable<IPredictor>();
		public readonly Injectable<IVirtualZonesHelper> VirtualZonesService = new Injectable<IVirtualZonesHelper>();
		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
		/// <summary>
		/// Optional; when it is null, CanResync is false and no resync operation is offered.
		/// </summary>
		private readonly Func<AppStateSnapshot, AsyncOperationBase> m_resyncOperationFactory;
		private readonly decimal m_newTemp;
		private readonly decimal? m_newTemp2;
		/// <summary>
		/// Set in OnBeforeEnqueue from the zone's knob item; _ItemsToSync reads it for
		/// single-temperature changes.
		/// </summary>
		private readonly SettableOnce<eDataItemId> m_dataItemId = new SettableOnce<eDataItemId>();
		private DataItem m_prevDataItem;
		private DataItem m_prevDataItem2;
		private ZoneData m_prevZoneData;

		public SetVirtChTemperatureAsyncOperation(AppStateSnapshot appState, decimal newTemp, decimal? newTemp2, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null) : base(eOperationId.SetVirtualZoneTemp, appState)
		{
			m_newTemp = newTemp;
			m_newTemp2 = newTemp2;
			m_resyncOperationFactory = resyncOperationFactory;
		}

		/// <summary>
		/// Performs the operation on the proxy/service.
		/// </summary>
		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			// Guards the call order: m_prevDataItem is only filled by OnBeforeEnqueue.
			Check.That<Assertion>().WithId("191218175018").IsNotNull(m_prevDataItem);

			var cancellationToken = m_cancellationTokenSource.Token;

			// With a second temperature, the comfort and economy items go to the gateway in one
			// SetItems call.
			if (m_newTemp2 != null)
			{
				var dataItem = SetDataItem.New(m_prevDataItem, m_newTemp);
				var dataItem2 = SetDataItem.New(m_prevDataItem2, m_newTemp2.Value);
				var result = await DataItemService._.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, new[]{ dataItem, dataItem2 }, cancellationToken);

				if (result.Success == false)
				{
					return ResultInfo.Failure();
				}
			}
			else
			{
				var dataItem = SetDataItem.New(m_prevDataItem, m_newTemp);
				var result = await DataItemService._.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, dataItem.Enumerate(), cancellationToken);

				if (result.Success == false)
				{
					return ResultInfo.Failure();
				}
			}

			return ResultInfo.Success();
		}

		/// <summary>
		/// Called just before enqueueing the operation in order to perform fast local persistence.
		/// </summary>
		internal override void OnBeforeEnqueue()
		{
			m_prevZoneData = Database._.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
			m_dataItemId.Value = VirtualZonesService._.KnobDataItem(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

			if (m_newTemp2 != null)
			{
				// Both virtual temperatures are written only when the knob maps to one of them.
				Check.That<Assertion>().WithId("191220112917").IsTrue(m_dataItemId == eDataItemId.ComfortTempVirt || m_dataItemId == eDataItemId.EconomyTempVirt);
				m_prevDataItem = Database._.DataItems.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, eDataItemId.ComfortTempVirt);
				m_prevDataItem2 = Database._.DataItems.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, eDataItemId.EconomyTempVirt);

				// Clone so m_prevZoneData keeps the old values for Undo.
				var zoneData = m_prevZoneData.Clone();
				zoneData.ComfortTemp.Value = Convert.ToDouble(m_newTemp);
				zoneData.EconomyTemp.Value = Convert.ToDouble(m_newTemp2.Value);
				Predictor._.Predict(zoneData);
				Database._.ZoneData.AddOrUpdate(zoneData);
			}
			else
			{
				// The stored item is cloned before its value changes, so m_prevDataItem keeps the
				// old value for Undo.
				var dataItem = Database._.DataItems.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, m_dataItemId);
				m_prevDataItem = dataItem.CloneMe();
				dataItem.Value = m_newTemp;

				Database._.DataItems.AddOrUpdate(dataItem);

				// The prediction runs on the stored zone data, and the result replaces it in the
				// database.
				var zoneData = Database._.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

				Predictor._.Predict(zoneData);
				Database._.ZoneData.AddOrUpdate(zoneData);
			}
		}

		/// <summary>
		/// Called after enqueueing, to enable operations to handle queue changes.
		/// </summary>
		internal override void OnAfterEnqueue()
		{
			// Pending home reloads are dropped, and any queued sync operations are merged into one
			// that also covers this change's items.
			RemoveFromQueue(eOperationId.ReloadHomeData);
			var syncOperations = RemoveFromQueue(eOperationId.SynchronizeData).OfType<SynchronizeDataAsyncOperation>();
			var resultOp = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);

			foreach (var op in syncOperations)
			{
				resultOp = resultOp.Merge(op);
			}

			// Removes the latest queued operation matching this one, then queues the merged sync.
			OperationQueue._.TryRemoveLastOperationSameAs(this);
			OperationQueue._.Enqueue(resultOp);
		}

		private IEnumerable<eDataItemId> _ItemsToSync
		{
			get
			{
				// Fireplace and ManualModeTemp are always resynced, plus the temperature items
				// this change wrote.
				yield return eDataItemId.Fireplace;
				yield return eDataItemId.ManualModeTemp;

				if (m_newTemp2 != null)
				{
					yield return eDataItemId.ComfortTempVirt;
					yield return eDataItemId.EconomyTempVirt;
				}
				else
				{
					yield return m_dataItemId;
				}
			}
		}

		/// <summary>
		/// Undo the local updates.
		/// </summary>
		internal override void Undo()
		{
			// Restores the zone data and the first data item captured in OnBeforeEnqueue.
			Database._.ZoneData.AddOrUpdate(m_prevZoneData);
			Database._.DataItems.AddOrUpdate(m_prevDataItem);
		}

		//
		// IMessageBusMessage support.
		//

		public override bool HasTargetZone
		{
			get { return true; }
		}

		//
		// Debug support.
		//

		public override string DebugInfo
		{
			get
			{
				return string.Format("val: {0}", m_newTemp);
			}
		}

		//
		// Analytics support.
		//

		public override string AnalitycsEventName
		{
			// Lowercased, with spaces turned into underscores, and named after the SetZoneTemp id
			// rather than this operation's own id.
			get { return eOperationId.SetZoneTemp.ToString().SpaceCamelCases().ToLowerInvariant().Replace(" ", "_"); }
		}

		public Option<AsyncOperationBase> CreateResyncOperation()
		{
			// Without a factory the result is None; otherwise the factory gets this operation's
			// app state snapshot.
			return m_resyncOperationFactory == null ? Option.None<AsyncOperationBase>() : m_resyncOperationFactory(m_appState);
		}

		public bool CanResync
		{
			get { return m_resyncOperationFactory != null; }
		}
	}
}
