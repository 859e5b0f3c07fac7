/*
 * Refreshes a chosen set of data items from the remote service into the local database, then
 * checks that the refreshed records still match a snapshot taken before the operation was queued.
 * OnBeforeEnqueue must run before _DoRunAsync, because it fills m_expectedPlantData,
 * m_expectedZoneDataMap and m_expectedDataItems from the database, and the run dereferences them.
 * After GetItems succeeds, the run re-reads plant, zone and item records and compares them in a
 * fixed order: plant mode, holiday end, per-zone values, then SLP items. The first mismatch
 * returns a failure, and its message carries both the actual and the expected value. Merge folds
 * two pending operations into a single one that covers the union of their items and zones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
	public class SynchronizeDataAsyncOperation : AsyncOperationBase
	{
		/// <summary>
		/// Requested item ids, with duplicates removed; GetItems receives this set, and _CheckItem
		/// and _SkipComfortTempCheck use it to decide which items are compared at all.
		/// </summary>
		private readonly HashSet<eDataItemId> m_dataItemIds;
		/// <summary>
		/// Zones to synchronize; both the zone filter passed to GetItems and the dictionary filters
		/// use it, while items with Zone 0 are kept whatever this set holds.
		/// </summary>
		private readonly HashSet<int> m_zoneSet = new HashSet<int> ();
		/// <summary>
		/// Zone records captured in OnBeforeEnqueue for each nonzero zone in m_zoneSet; the run
		/// compares exactly these zones.
		/// </summary>
		private readonly Dictionary<int, ZoneData> m_expectedZoneDataMap = new Dictionary<int, ZoneData> ();
		private PlantData m_expectedPlantData;
		/// <summary>
		/// Item values captured in OnBeforeEnqueue, keyed by (item id, zone) with zone 0 for
		/// plant-level items.
		/// </summary>
		private Dictionary<Tuple<eDataItemId, int>, DataItem> m_expectedDataItems;
		/// <summary>
		/// Item values re-read after the refresh, filtered exactly like m_expectedDataItems so that
		/// _CheckItem looks up matching keys in both.
		/// </summary>
		private Dictionary<Tuple<eDataItemId, int>, DataItem> m_currentDataItems;

		public readonly Injectable <IDataItemService> DataItemService = new Injectable<IDataItemService> ();
		public readonly Injectable <IAppEnvironment> AppEnvironment = new Injectable<IAppEnvironment> ();
		public readonly Injectable<IBusErrorService> ErrorService = new Injectable<IBusErrorService> ();

		/// <summary>
		/// Covers only the current zone. If every requested item is in SlpDataItems(false), the run
		/// is delayed by 3000 instead of the default; a mix of SLP and other items gets the default
		/// delay. An empty list is rejected by the precondition before All is evaluated.
		/// </summary>
		internal SynchronizeDataAsyncOperation (AppStateSnapshot appState, IEnumerable<eDataItemId> dataItems) :
			base (eOperationId.SynchronizeData, appState)
		{
			Check
				.That<PreCondition> ()
				.WithId ("191003105203").IsNotNullOrEmpty (dataItems);
			HashSet<eDataItemId> slpSet = Enumerable.ToHashSet (DataItemHelper.SlpDataItems (false));
			if (dataItems.All (x => slpSet.Contains (x))) {
				this.WithRunDelay (3000);
			} else {
				this.WithDefaultRunDelay ();
			}
			m_dataItemIds = Enumerable.ToHashSet (dataItems);
			m_zoneSet.Add (appState.CurrentZoneNumber);
		}

		/// <summary>
		/// Used only by Merge; it takes an explicit zone list and always uses the default delay.
		/// </summary>
		private SynchronizeDataAsyncOperation (AppStateSnapshot appState, IEnumerable<eDataItemId> dataItems, IEnumerable<int> zones) :
			base (eOperationId.SynchronizeData, appState)
		{
			Check
				.That<PreCondition> ()
				.WithId ("191003105203").IsNotNullOrEmpty (dataItems)
				.WithId ("191003112920").IsNotNull (zones);
			this.WithDefaultRunDelay ();
			m_dataItemIds = Enumerable.ToHashSet (dataItems);
			m_zoneSet.AddRange (zones);
		}

		protected override async Task<IResultInfo<Null>> _DoRunAsync ()
		{
			CancellationToken token = m_cancellationTokenSource.Token;

			// retrieve current error list first

			await (ErrorService.Value.GetBusErrors (m_appState.AuthToken, m_appState.CurrentGatewayId,
				AppEnvironment.Value.SystemCulture, CacheExpirationPolicy.AlwaysExpired, token));

			// retrieve remote items into local DB and check the result data items on the fly
		
			IResultInfo<Null> dataItemsResult = await (DataItemService.Value.GetItems (m_appState.AuthToken, m_appState.CurrentGatewayId, m_dataItemIds,
				                                      zones => zones.Where (x => m_zoneSet.Contains (x.ZoneNumber)),
				                                      CacheExpirationPolicy.AlwaysExpired, false, this, token));
			// A failed refresh ends the run before any comparison, because the local records may
			// not have been updated.
			if (!dataItemsResult.Success) {
				return ResultInfo
					.Failure ($"DataItemService.GetItems failed (GW_{m_appState.CurrentGatewayId})");
			}

			Plant plant = Database.Value.Plants.Get (m_appState.CurrentGatewayId);
			IList<DataItem> dataItems = Database.Value
				.DataItems
				.Where (m_appState.CurrentGatewayId, m_dataItemIds);

			// ToDictionary throws if two items share the same (item id, zone) key.
			m_currentDataItems = dataItems
				.Where (x => x.Zone == 0 || m_zoneSet.Contains (x.Zone))
				.ToDictionary (x => Tuple.Create (x.ItemId, x.Zone));

			// If any item's measurement system differs from the plant's, the run reports success
			// without comparing any value.
			if (dataItems.Any (x => x.MeasurementSystem != plant.MeasurementSystem)) {
				return ResultInfo.Success ();
			}

			PlantData plantData = Database.Value.PlantData.Get (m_appState.CurrentGatewayId);

			// Cancellation is checked between the stages, so a cancelled run stops before the next
			// comparison instead of returning a result.
			token.ThrowIfCancellationRequested ();

			// ----------------------------------------
			// Hook [PLANTMODE]

			if (plantData.PlantMode.Value != m_expectedPlantData.PlantMode.Value) {
				string errMessage = $"\"PlantData.PlantMode\" is different from the expected value (GW_{m_appState.CurrentGatewayId})";
				errMessage += _DumpActualAndExcpected (plantData.PlantMode.Value, m_expectedPlantData.PlantMode.Value);
				Logger.WriteWarning (errMessage);
				return ResultInfo.Failure (errMessage);
			}

			token.ThrowIfCancellationRequested ();

			// ----------------------------------------
			// Hook [HOLIDAY UNTIL]

			if (plantData.HolidayUntil != m_expectedPlantData.HolidayUntil) {
				string errMessage = $"\"PlantData.HolidayUntil\" is different from the expected value (GW_{m_appState.CurrentGatewayId})";
				errMessage += _DumpActualAndExcpected (plantData.HolidayUntil, m_expectedPlantData.HolidayUntil);
				Logger.WriteWarning (errMessage);
				return ResultInfo.Failure ();
			}

			// TryGet may return null; in that case hasDistinctSetpoints is false and the per-zone
			// field comparisons apply.
			PlantFeatures plantFeatures = Database.Value.PlantFeatures.TryGet (m_appState.CurrentGatewayId);
			bool hasDistinctSetpoints = PlantModeHelper.IsCooling (plantData.PlantMode) && plantFeatures != null && plantFeatures.HasDistinctHeatCoolSetpoints;
			bool skipComfortTempCheck = _SkipComfortTempCheck (plantData);

			foreach (var kvp in m_expectedZoneDataMap) {
				ZoneData zoneData = Database.Value.ZoneData.Get (m_appState.CurrentGatewayId, kvp.Key);
				ZoneData expectedZoneData = kvp.Value;

				// With distinct setpoints, only TargetHeatTemp and TargetCoolTemp are compared,
				// and the zone passes if either check passes. For example, a heat mismatch with a
				// matching cool value continues to the next zone. The failure message joins both
				// item messages.
				if (hasDistinctSetpoints) {
					string errMessage = string.Empty;
					string itemErrMessage;
					bool foundOrMatched = false;
					foundOrMatched |= _CheckItem (eDataItemId.TargetHeatTemp, kvp.Key, out itemErrMessage);
					errMessage += itemErrMessage;
					foundOrMatched |= _CheckItem (eDataItemId.TargetCoolTemp, kvp.Key, out itemErrMessage);
					errMessage += itemErrMessage;
					if (foundOrMatched) {
						continue;
					} else {
						Logger.WriteWarning (errMessage);
						return ResultInfo.Failure (errMessage);
					}
				} else {
					token.ThrowIfCancellationRequested ();

					// ----------------------------------------
					// Hook [ZoneData:COMFORT TEMP]

					if (!skipComfortTempCheck) {
						// Both values are cast to decimal before comparison, and the message
						// reports them in that form.
						if ((decimal)zoneData.ComfortTemp.Value != (decimal)expectedZoneData.ComfortTemp.Value) {
							string errMessage = $"\"ZoneData.ComfortTemp\" is different from the expected value (GW_{m_appState.CurrentGatewayId}/Zone_{m_appState.CurrentZoneNumber})";
							errMessage += _DumpActualAndExcpected ((decimal)zoneData.ComfortTemp.Value, (decimal)expectedZoneData.ComfortTemp.Value);
							Logger.WriteWarning (errMessage);
							return ResultInfo.Failure (errMessage);
						}
					} else {
						Logger.WriteInfo ($"Skip checking ZoneData.ComfortTemp (GW_{m_appState.CurrentGatewayId}/Zone_{m_appState.CurrentZoneNumber})");
					}

					token.ThrowIfCancellationRequested ();

					// ----------------------------------------
					// Hook [ZoneData:ECONOMY TEMP]

					if ((decimal)zoneData.EconomyTemp.Value != (decimal)expectedZoneData.EconomyTemp.Value) {
						string errMessage = $"\"ZoneData.EconomyTemp\" is different from the expected value (GW_{m_appState.CurrentGatewayId}/Zone_{m_appState.CurrentZoneNumber})";
						errMessage += _DumpActualAndExcpected ((decimal)zoneData.EconomyTemp.Value, (decimal)expectedZoneData.EconomyTemp.Value);
						Logger.WriteWarning (errMessage);
						return ResultInfo.Failure (errMessage);
					}

					// The deroga comparison below applies only when the refreshed zone mode is
					// TimeProg; in any other mode a deroga difference is ignored.
					token.ThrowIfCancellationRequested ();

					// ----------------------------------------
					// Hook [ZoneData:DEROGA END]

					if (zoneData.Mode.Value == eZoneMode.TimeProg && zoneData.Deroga != expectedZoneData.Deroga) {
						string errMessage = $"\"ZoneData.Deroga\" is different from the expected value (GW_{m_appState.CurrentGatewayId}/Zone_{m_appState.CurrentZoneNumber})";
						errMessage += _DumpActualAndExcpected (zoneData.Deroga, expectedZoneData.Deroga);
						Logger.WriteWarning (errMessage);
						return ResultInfo.Failure (errMessage);
					}

					token.ThrowIfCancellationRequested ();

					// ----------------------------------------
					// Hook [ZoneData:ZONE MODE]

					if (zoneData.Mode.Value != expectedZoneData.Mode.Value) {
						string errMessage = $"\"ZoneData.Mode\" is different from the expected value (GW_{m_appState.CurrentGatewayId}/Zone_{m_appState.CurrentZoneNumber})";
						errMessage += _DumpActualAndExcpected (zoneData.Mode.Value, expectedZoneData.Mode.Value);
						Logger.WriteWarning (errMessage);
						return ResultInfo.Failure (errMessage);
					}
				}
			}

			// -----------------------------------------
			// Hook [CHECK SLP]

			foreach (eDataItemId itemId in DataItemHelper.SlpDataItems (true)) {
				string errMessage;
				// SLP items from SlpDataItems(true) are checked as plant-level items (zone 0).
				// _CheckItem passes items that were not requested, so only requested SLP items can
				// fail, and the first mismatch ends the run.
				if (!_CheckItem (itemId, 0, out errMessage)) {
					return ResultInfo.Failure (errMessage);
				}
			}

			return ResultInfo.Success ();
		}

		/// <summary>
		/// Returns true only when PlantMode was requested and either the refreshed or the snapshot
		/// plant mode is cooling; without PlantMode in the request, the comfort temperature is
		/// always compared.
		/// </summary>
		private bool _SkipComfortTempCheck (PlantData plantData)
		{
			// request data items includes plant mode
			if (!m_dataItemIds.Contains (eDataItemId.PlantMode)) {
					return false;
			}
			// either expected or actual plant mode is cooling
			return PlantModeHelper.IsCooling (plantData.PlantMode) || PlantModeHelper.IsCooling (m_expectedPlantData.PlantMode);
		}

		/// <summary>
		/// Compares the snapshot and refreshed value of one item. Zone must be 0 to 6; zone 0
		/// requires an item without a zone, and a nonzero zone requires a zoned item. Items that
		/// were not requested pass with an empty message. The dictionary indexers throw
		/// KeyNotFoundException if the key is missing from either dictionary.
		/// </summary>
		private bool _CheckItem (eDataItemId itemId, int zone, out string errorMessage)
		{
			Check.That<PreCondition> ().WithId ("200507163433")
				.IsTrue (zone >= 0 && zone <= 6);
			if (zone == 0) {
				Check.That<PreCondition> ().WithId ("200507163314")
					.IsTrue (!DataItemHelper.HasZone (itemId));
			} else {
				Check.That<PreCondition> ().WithId ("200507163419")
					.IsTrue (DataItemHelper.HasZone (itemId));
			}
			// requested item
			if (!m_dataItemIds.Contains (itemId)) {
				errorMessage = String.Empty;
				return true;
			}
			Tuple<eDataItemId, int> key = Tuple.Create (itemId, zone);
			DataItem expectedDataItem = m_expectedDataItems [key];
			DataItem showedDataItem = m_currentDataItems [key];
			if (expectedDataItem.Value != showedDataItem.Value) {
				// log the error
				String errMsg = $"DataItem \"{itemId}\" is different from the expected value (GW_{m_appState.CurrentGatewayId}";
				// The zone suffix is added only for zoned items, giving for example
				// "(GW_x/Zone_2".
				if (zone > 0) {
					errMsg += $@"/Zone_{zone}";
				}
				errMsg += _DumpActualAndExcpected (showedDataItem.Value, expectedDataItem.Value);
				Logger.WriteWarning (errMsg);
				errorMessage = errMsg;
				return false;
			} else {
				errorMessage = String.Empty;
				return true;
			}
		}

		/// <summary>
		/// Operates on a set of zones instead of a single target zone.
		/// </summary>
		public override bool HasTargetZone => false;

		/// <summary>
		/// Takes the baseline that _DoRunAsync compares against; it must run before the refresh so
		/// that it records the pre-sync database state.
		/// </summary>
		internal override void OnBeforeEnqueue ()
		{
			m_expectedPlantData = Database.Value.
			                        PlantData.Get (m_appState.CurrentGatewayId);
			// Zone 0 is skipped because ZoneData is read per real zone.
			foreach (int zoneNumber in m_zoneSet.Where (x => x != 0)) {
				m_expectedZoneDataMap [zoneNumber] = Database.Value
					.ZoneData.Get (m_appState.CurrentGatewayId, zoneNumber);
			}

			// Uses the same zone filter as the run, so both dictionaries contain the same keys
			// when the database holds the same items.
			m_expectedDataItems = Database.Value
			                      .DataItems.Where (m_appState.CurrentGatewayId, m_dataItemIds)
			                      .Where (x => x.Zone == 0 || m_zoneSet.Contains (x.Zone))
			                      .ToDictionary (x => Tuple.Create (x.ItemId, x.Zone));
		}

		/// <summary>
		/// Marks this operation as one that synchronizes data.
		/// </summary>
		public override bool PerformsSynchronization => true;

		/// <summary>
		/// Marks this operation as not explicitly requested by the user.
		/// </summary>
		public override bool ExplicitlyRequestedByUser => false;

		/// <summary>
		/// Builds a new operation from the union of both item sets and both zone sets, using the
		/// other operation's app state. For example, items {A} with zones {1} merged with {B} and
		/// {2} gives {A,B} and {1,2}; the HashSets in the constructor drop duplicates. The new
		/// operation has no snapshot until its own OnBeforeEnqueue runs.
		/// </summary>
		public SynchronizeDataAsyncOperation Merge (SynchronizeDataAsyncOperation other)
		{
			Check.That<PreCondition> ().WithId ("191003113250").IsNotNull (other);
			IEnumerable<eDataItemId> mergedItems = m_dataItemIds.ToArray ().Concat (other.m_dataItemIds);
			IEnumerable<int> mergedZones = m_zoneSet.ToArray ().Concat (other.m_zoneSet);
			return new SynchronizeDataAsyncOperation (other.m_appState, mergedItems, mergedZones);
		}
	}
}
