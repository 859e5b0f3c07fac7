using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Patterns;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;


using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;

namespace BrineNex.Mobile.Core.Operations
{
	/// <summary>
	/// Sets the hot-water maximum and lowers comfort and economy below it when needed, updating the
	/// local database first and the gateway afterwards.
	/// </summary>
	public class SetSlpMaxTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
	{
		#region Services

		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

		#endregion


		public SetSlpMaxTemperatureAsyncOperation(AppStateSnapshot appState, decimal newMaxTemp)
			: base(eOperationId.SetSlpMaxTemperature, appState)
		{
			m_newMaxTemp = newMaxTemp;
		}


		public override bool HasTargetZone
		{
			get { return false; }
		}

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			// m_prevMaxTempItem is only set in OnBeforeEnqueue, which must have run before this.
			if (m_prevMaxTempItem.Value == m_newMaxTemp)  // Operation is a no-op. Original value was equal to the new one
			{
				return ResultInfo.Success();
			}

			CancellationToken cancellationToken = m_cancellationTokenSource.Token;

			// The new maximum is always sent; comfort and economy are sent only when
			// OnBeforeEnqueue had to clamp them.
			List<SetDataItem> setItems = new List<SetDataItem>() { SetDataItem.New(m_prevMaxTempItem, m_newMaxTemp) };

			if (m_newComfortTemp.HasValue)
			{
				setItems.Add(SetDataItem.New(m_prevComfortItem, m_newComfortTemp.Value));
			}

			if (m_newEconomyTemp.HasValue)
			{
				setItems.Add(SetDataItem.New(m_prevEconomyItem, m_newEconomyTemp.Value));
			}

			return (await DataItemService.@_.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, setItems, cancellationToken)).Success ? ResultInfo.Success() : ResultInfo.Failure();
		}

		internal override void OnBeforeEnqueue()
		{
			string gatewayId = m_appState.CurrentGatewayId;

			Dictionary<eDataItemId, DataItem> items = Database.@_.DataItems.Where(gatewayId, _ItemsToSync).ToDictionary(x => x.ItemId);

			// The indexer throws if any of these items is missing from the local database for this
			// gateway.
			DataItem slpDhwItem = items[eDataItemId.SlpDhwComfortTemp];
			DataItem slpDhwEco = items[eDataItemId.SlpDhwEconomyTemp];
			DataItem slpMaxTemp = items[eDataItemId.SlpDhwTempMax];

			// Clones are taken before any value is changed, so Undo can restore the earlier state.
			m_prevMaxTempItem = slpMaxTemp.CloneMe();
			m_prevComfortItem = slpDhwItem.CloneMe();
			m_prevEconomyItem = slpDhwEco.CloneMe();

			slpMaxTemp.Value = m_newMaxTemp;

			// Clamps comfort to the new maximum, for example maximum 50 with comfort 55 gives
			// comfort 50; a value equal to the maximum is left unchanged.
			if (slpDhwItem.Value > slpMaxTemp.Value)
			{
				m_newComfortTemp = slpMaxTemp.Value;
				slpDhwItem.Value = slpMaxTemp.Value;
				Database.@_.DataItems.AddOrUpdate(slpDhwItem);
			}

			if (slpDhwEco.Value > slpMaxTemp.Value)
			{
				m_newEconomyTemp = slpMaxTemp.Value;
				slpDhwEco.Value = slpMaxTemp.Value;
				Database.@_.DataItems.AddOrUpdate(slpDhwEco);
			}

			Database.@_.DataItems.AddOrUpdate(slpMaxTemp);
		}

		private IEnumerable<eDataItemId> _ItemsToSync
		{
			get
			{
				yield return eDataItemId.SlpDhwTempMax;
				yield return eDataItemId.SlpDhwComfortTemp;
				yield return eDataItemId.SlpDhwEconomyTemp;
				// The desired temperature is only re-synchronized, never written by this operation.
				yield return eDataItemId.SlpDesiredDhwTemp;
			}
		}

		internal override void OnAfterEnqueue()
		{
			// A SynchronizeDataAsyncOperation samples the data values from the database ONLY at DoRun stage. To ensure that the most recent values are sampled the following operations must be run BEFORE current op:
			//   - current op (SetSlpMaxTemperatureAsyncOperation),
			//   - AND all previous enqueued SetSlpXAsyncOperation WITH REGARD TO CURRENT ITEMS.

			// Thus, SynchronizeDataAsyncOperation must be placed at the end of queue. Hence SynchronizeDataAsyncOperations enqueued earlier (if any) must be removed from the queue and merged with current one.
			IList<AsyncOperationBase> synchronizationOperations = RemoveFromQueue(eOperationId.SynchronizeData);
			SynchronizeDataAsyncOperation mergedSyncOperation = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
			foreach (SynchronizeDataAsyncOperation x in synchronizationOperations.OfType<SynchronizeDataAsyncOperation>())
			{
				mergedSyncOperation = mergedSyncOperation.Merge(x);
			}

			OperationQueue.@_.Enqueue(mergedSyncOperation);
		}

		internal override void Undo()
		{
			// Writes all three earlier values back, including the ones that were never clamped.
			Database.@_.DataItems.AddOrUpdate(m_prevMaxTempItem);
			Database.@_.DataItems.AddOrUpdate(m_prevEconomyItem);
			Database.@_.DataItems.AddOrUpdate(m_prevComfortItem);
		}

		public Option<AsyncOperationBase> CreateResyncOperation()
		{
			PlantFeatures plantFeatures = Database.@_.PlantFeatures.Get(m_appState.CurrentGatewayId);

			// The resync reloads the hot-water data and skips the cache, so local values are
			// replaced with the gateway's.
			return ReloadSlpDhwDataAsyncOperation.Create(m_appState, plantFeatures, CacheExpirationPolicy.AlwaysExpired, true);
		}

		public bool CanResync
		{
			get { return true; }
		}


		#region Members

		private readonly decimal m_newMaxTemp;
		private DataItem m_prevMaxTempItem;
		private DataItem m_prevComfortItem;
		private DataItem m_prevEconomyItem;

		private decimal? m_newEconomyTemp;
		private decimal? m_newComfortTemp;

		#endregion
	}
}
