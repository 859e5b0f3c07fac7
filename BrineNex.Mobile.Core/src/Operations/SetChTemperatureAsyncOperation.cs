/*
 * Changes the current zone's comfort temperature, and optionally its economy temperature, as a
 * queued operation that updates local data before the server call. OnBeforeEnqueue snapshots the
 * stored zone into m_prevZoneData, writes the new values, reruns the predictor and saves.
 * _DoRunAsync later sends the new and old temperatures to the zone proxy and asserts that snapshot
 * exists, so the enqueue hook must run first. OnAfterEnqueue replaces pending sync operations with
 * one merged sync, and Undo writes the snapshot back.
 */
using System;
using System.Linq;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetChTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
	{
		private readonly decimal                                                  m_newComfortTemp;
		private readonly decimal?                                                 m_newEconomyTemp;
		private readonly Func<AppStateSnapshot, AsyncOperationBase>               m_resyncOperationFactory;
		/// <summary>
		/// Copy of the zone taken before the local change; it supplies the old temperatures sent to
		/// the server and the state Undo restores. It is null until OnBeforeEnqueue runs.
		/// </summary>
		private          Entities.ZoneData                                        m_prevZoneData;
		public readonly  UtilsLite.Patterns.Injectable<Communications.Proxies.IZoneProxy> ZoneProxy = new UtilsLite.Patterns.Injectable<Communications.Proxies.IZoneProxy>();
		public readonly  UtilsLite.Patterns.Injectable<IPredictor>               Predictor = new UtilsLite.Patterns.Injectable<IPredictor>();

		public SetChTemperatureAsyncOperation(AppStateSnapshot appState, decimal newComfortTemp, decimal? newEconomyTemp, Func<AppStateSnapshot, AsyncOperationBase> resyncOperationFactory = null)
			: base( eOperationId.SetChTemperature, appState )
		{
			m_newComfortTemp         = newComfortTemp;
			m_newEconomyTemp         = newEconomyTemp;
			m_resyncOperationFactory = resyncOperationFactory;
		}

		protected override async System.Threading.Tasks.Task<UtilsLite.IResultInfo<UtilsLite.Null>> _DoRunAsync()
		{
			UtilsLite.Diagnostics.Check.That<UtilsLite.Diagnostics.Assertion>().WithId("160414102652").IsNotNull( m_prevZoneData );

			var ct                 = m_cancellationTokenSource.Token;
			// The new pair starts as a clone of the old one, so an omitted economy value is sent
			// unchanged. For example, a snapshot of 20/16 with comfort 21 and no economy sends new
			// 21/16 against old 20/16.
			var remoteOldTemps     = new Common.Communications.Models.Remote.TemperaturesDTO { Comfort = (decimal) m_prevZoneData.ComfortTemp.Value, Economy = (decimal) m_prevZoneData.EconomyTemp.Value };
			var remoteNewTemps     = remoteOldTemps.Clone().WithComfort( m_newComfortTemp );
			if ( m_newEconomyTemp.HasValue )
				remoteNewTemps.WithEconomy(m_newEconomyTemp.Value);
			var proxyResult        = await ZoneProxy.@_.SetTemperatures(m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, remoteNewTemps, remoteOldTemps, ct);

			// Only success or failure is passed on; any other detail in the proxy result is
			// dropped.
			return proxyResult.Success
					   ? UtilsLite.ResultInfo.Success()
					   : UtilsLite.ResultInfo.Failure();
		}

		internal override void OnBeforeEnqueue()
		{
			var zone = Database.@_.ZoneData.Get( m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber );
			// The clone is taken before the zone is changed below, so the snapshot keeps the
			// values from before the change.
			m_prevZoneData = zone.Clone();
			zone.ComfortTemp.Value = (double) m_newComfortTemp;
			if ( m_newEconomyTemp.HasValue )
				zone.EconomyTemp.Value = (double)m_newEconomyTemp.Value;
			
			// The predictor runs on the updated zone before it is saved.
			Predictor.@_.Predict( zone );

			Database.@_.ZoneData.AddOrUpdate( zone );
		}

		internal override void OnAfterEnqueue()
		{
			// Pending syncs are discarded, and secondary ones are folded into a fresh sync seeded
			// with this operation's items. With no secondary syncs pending, only the seed is
			// enqueued.
			RemoveFromQueue( eOperationId.SynchronizeData );
			var secondarySyncOps = RemoveFromQueue( eOperationId.SecondarySynchronizeData ).OfType<SynchronizeDataAsyncOperation>();
			var syncOp           = secondarySyncOps.Aggregate( new SynchronizeDataAsyncOperation( m_appState, _ItemsToSync), (syncOp1, syncOp2) => syncOp1.Merge( syncOp2 ) );

			OperationQueue.@_.TryRemoveLastOperationSameAs( this );
			OperationQueue.@_.Enqueue( syncOp );
		}

		/// <summary>
		/// The iterator is rebuilt on each enumeration and always yields three items. It adds the
		/// green warm level string only when an economy value was given.
		/// </summary>
		private System.Collections.Generic.IEnumerable<Entities.eDataItemId> _ItemsToSync
		{
			get
			{
				yield return Entities.eDataItemId.GetZoneData;
				yield return Entities.eDataItemId.GetHomeData;
				yield return Entities.eDataItemId.GetZonePredictions;
				
				if( m_newEconomyTemp.HasValue )
					yield return Entities.eDataItemId.GetZoneGreenWarmLevelString;
			}
		}

		internal override void Undo()
		{
			Database.@_.ZoneData.AddOrUpdate( m_prevZoneData );
		}

		public override bool HasTargetZone => true;

		/// <summary>
		/// Only the comfort value is shown.
		/// </summary>
		public override string DebugInfo => $"val: {m_newComfortTemp}";

		public bool CanResync => m_resyncOperationFactory != null;

		UtilsLite.Option<AsyncOperationBase> IResyncableOperation.CreateResyncOperation()
		{
			if ( m_resyncOperationFactory == null )
				return UtilsLite.Option.None<AsyncOperationBase>();
			// The factory receives this operation's own app state snapshot.
			return (AsyncOperationBase) m_resyncOperationFactory.Invoke( m_appState );
		}
	}
}
