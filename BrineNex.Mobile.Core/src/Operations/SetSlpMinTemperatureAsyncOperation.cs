/*
 * Changes the SLP DHW minimum temperature with an optimistic local update that can be undone.
 * Before enqueueing, the current minimum, comfort and economy items are cloned as backups and the
 * local database is updated. Comfort or economy is raised to the new minimum when it falls below
 * it. After enqueueing, pending data synchronizations are merged into one that covers the four
 * related items. When run, only the changed items are sent in one SetItems call; Undo restores the
 * backups, and a resync reloads the SLP DHW data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetSlpMinTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
	{
		#region Private fields 

		private readonly decimal m_newMinTemp;
		/// <summary>
		/// Set only when OnBeforeEnqueue had to raise the comfort temperature; null means comfort
		/// is not sent.
		/// </summary>
		private decimal? m_newComfortTemp;
		private decimal? m_newEconomyTemp;
		/// <summary>
		/// Clones taken in OnBeforeEnqueue, so OnBeforeEnqueue must run before _DoRunAsync or Undo.
		/// </summary>
		private DataItem m_prevMinTempItem;
		private DataItem m_prevComfortItem;
		private DataItem m_prevEconomyItem;
		#endregion

		#region Constructors 

		public SetSlpMinTemperatureAsyncOperation(AppStateSnapshot appState, decimal newMinTemp)
			: base(eOperationId.SetSlpMinTemperature, appState)
		{
			m_newMinTemp = newMinTemp;
		}
		#endregion

		#region Public properties 

		public override bool HasTargetZone
		{
			get { return false; } 
		}

		public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
		#endregion

		#region Methods 

		protected override async Task<IResultInfo<Null>> _DoRunAsync()
		{
			// Compares against the value held before the local update, so nothing is sent if the
			// minimum was already at the requested value.
			if (m_prevMinTempItem.Value == m_newMinTemp)
				return ResultInfo.Success();
		
			CancellationToken cancellationToken = m_cancellationTokenSource.Token;
			var itemsToSet = new List<SetDataItem>
			{
				SetDataItem.New(m_prevMinTempItem, m_newMinTemp)
			};
			if (m_newComfortTemp.HasValue)
				itemsToSet.Add(SetDataItem.New(m_prevComfortItem, m_newComfortTemp.Value));

			if (m_newEconomyTemp.HasValue)
				itemsToSet.Add(SetDataItem.New(m_prevEconomyItem, m_newEconomyTemp.Value));

			var result = await DataItemService.Value.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, itemsToSet, cancellationToken);

            return result.Success ? ResultInfo.Success() : ResultInfo.Failure();
		}

		/// <summary>
		/// Example: min 35 to 40 with comfort 38 and economy 45 raises comfort to 40 and adds it to
		/// the batch, while economy stays at 45.
		/// </summary>
		internal override void OnBeforeEnqueue()
		{
			string gatewayId = m_appState.CurrentGatewayId;
			// ToDictionary throws on a duplicate ItemId, and the indexers below throw if any of
			// the three items is missing locally.
			IDictionary<eDataItemId, DataItem> dataItemsByItemId =
				Database.Value.DataItems
					.Where(gatewayId, _ItemsToSync)
					.ToDictionary(x => x.ItemId);

			DataItem comfortItem = dataItemsByItemId[eDataItemId.SlpDhwComfortTemp];
			DataItem economyItem = dataItemsByItemId[eDataItemId.SlpDhwEconomyTemp];
			DataItem minTempItem = dataItemsByItemId[eDataItemId.SlpDhwTempMin];

			// We need to backup the previous data to be able to perform "undo" in case the used cancelled the operation
			m_prevMinTempItem = minTempItem.CloneMe();
			m_prevComfortItem = comfortItem.CloneMe();
			m_prevEconomyItem = economyItem.CloneMe();

			// The new minimum is written first because the comparisons below read it from
			// minTempItem.
			minTempItem.Value = m_newMinTemp;

			// If now new min. temp is greater than comfort temp then we ajust the latter too
			if (comfortItem.Value < minTempItem.Value)
			{
				m_newComfortTemp = minTempItem.Value;
				comfortItem.Value = minTempItem.Value;
				Database.Value.DataItems.AddOrUpdate(comfortItem);
			}

			if (economyItem.Value < minTempItem.Value)
			{
				m_newEconomyTemp = minTempItem.Value;
				economyItem.Value = minTempItem.Value;
				Database.Value.DataItems.AddOrUpdate(economyItem);
			}

			Database.Value.DataItems.AddOrUpdate(minTempItem);

		}

		/// <summary>
		/// Queued SynchronizeData operations are removed and folded into one new operation, so the
		/// items are not synced several times.
		/// </summary>
		internal override void OnAfterEnqueue()
		{
			var queuedOperations = RemoveFromQueue(eOperationId.SynchronizeData);
			var newMergedOperation = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync);
			foreach (SynchronizeDataAsyncOperation op in queuedOperations.OfType<SynchronizeDataAsyncOperation>())
			{
				newMergedOperation = newMergedOperation.Merge(op);
			}

			OperationQueue.Value.Enqueue(newMergedOperation);
		}

		/// <summary>
		/// The desired temperature is synced too, even though this operation never changes it.
		/// </summary>
		private IEnumerable<eDataItemId> _ItemsToSync
		{
			get
			{
				yield return eDataItemId.SlpDhwTempMin;
				yield return eDataItemId.SlpDhwComfortTemp;
				yield return eDataItemId.SlpDhwEconomyTemp;
				yield return eDataItemId.SlpDesiredDhwTemp;
			}
		}

		/// <summary>
		/// Only the three backed-up items are restored; the desired temperature was never changed
		/// locally.
		/// </summary>
		internal override void Undo()
		{
			Database.Value.DataItems.AddOrUpdate(m_prevMinTempItem);
			Database.Value.DataItems.AddOrUpdate(m_prevEconomyItem);
			Database.Value.DataItems.AddOrUpdate(m_prevComfortItem);
		}

		/// <summary>
		/// The AlwaysExpired policy makes the reload ignore cached data.
		/// </summary>
		public Option<AsyncOperationBase> CreateResyncOperation()
		{
			PlantFeatures features = Database.Value.PlantFeatures.Get(m_appState.CurrentGatewayId);
			return ReloadSlpDhwDataAsyncOperation.Create(m_appState, features, BrineNex.Mobile.Core.Services.CachePolicies.CacheExpirationPolicy.AlwaysExpired, true);
		}

		public bool CanResync
		{
			get { return true; }
		}

		#endregion
	}
}
