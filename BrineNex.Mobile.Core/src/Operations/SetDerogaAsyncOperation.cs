/*
 * Sets the current zone's deroga as a queued operation that updates local data before the server
 * call. OnBeforeEnqueue snapshots the stored zone, applies the new deroga, reruns the predictor
 * and saves. _DoRunAsync then sends the new and previous deroga to the zone proxy, and asserts
 * that the snapshot exists. After enqueueing, pending sync operations are replaced by one merged
 * sync. Undo restores the snapshot, and resync is always available as a home data reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Core.Operations
{
	public class SetDerogaAsyncOperation : AsyncOperationBase, IResyncableOperation
	{
		private readonly Entities.Deroga                                                     m_newDeroga;
		private          Entities.ZoneData                                                   m_prevZoneData;
		public readonly  UtilsLite.Patterns.Injectable<Communications.Proxies.IZoneProxy>     ZoneProxy = new UtilsLite.Patterns.Injectable<Communications.Proxies.IZoneProxy>();
		public readonly  UtilsLite.Patterns.Injectable<IPredictor>                            Predictor = new UtilsLite.Patterns.Injectable<IPredictor>();

		public SetDerogaAsyncOperation(AppStateSnapshot appState, Entities.Deroga deroga)
			: base( eOperationId.SetDeroga, appState )
		{
			// A null deroga is rejected, and a clone is stored instead of the caller's instance.
			UtilsLite.Diagnostics.Check.That<UtilsLite.Diagnostics.PreCondition>().WithId( "170904122046" ).IsNotNull( deroga );
			m_newDeroga = deroga.Clone();
			AsyncOperationHelper.WithDefaultRunDelay( this );
		}

		protected override async System.Threading.Tasks.Task<UtilsLite.IResultInfo<UtilsLite.Null>> _DoRunAsync()
		{
			UtilsLite.Diagnostics.Check.That<UtilsLite.Diagnostics.Assertion>().WithId( "160414102652" ).IsNotNull( m_prevZoneData );

			var ct            = m_cancellationTokenSource.Token;
			// The previous deroga comes from the snapshot taken in OnBeforeEnqueue. Both it and
			// the requested one are mapped into fresh DTOs, so the proxy gets new and old values.
			var oldRemoteDero = m_prevZoneData.Deroga.Clone();
			var newRemoteDero = ObjMapper.@_.Map( m_newDeroga, new Common.Communications.Models.Remote.DerogaDTO() );
			var oldRemoteDero2 = ObjMapper.@_.Map( oldRemoteDero, new Common.Communications.Models.Remote.DerogaDTO() );
			var proxyResult   = await ZoneProxy.@_.SetDeroga( m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, newRemoteDero, oldRemoteDero2, ct );

			return proxyResult.Success
					   ? UtilsLite.ResultInfo.Success()
					   : UtilsLite.ResultInfo.Failure();
		}

		internal override void OnBeforeEnqueue()
		{
			var zone = Database.@_.ZoneData.Get( m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber );
			m_prevZoneData = zone.Clone();
			// The zone is given the operation's own Deroga instance, not a copy.
			zone.Deroga = m_newDeroga;

			Predictor.@_.Predict( zone );

			Database.@_.ZoneData.AddOrUpdate( zone );
		}

		internal override void OnAfterEnqueue()
		{
			RemoveFromQueue( eOperationId.SynchronizeData ); //note: if the user add more operations before proceeding, the remaining sync-operation may have insufficient data
			
			// Secondary syncs are merged into a new sync seeded with this operation's items. With
			// none pending, only the seed is enqueued.
			var secondarySyncOps = RemoveFromQueue( eOperationId.SecondarySynchronizeData ).OfType<SynchronizeDataAsyncOperation>();
			var syncOp           = secondarySyncOps.Aggregate( new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync), (syncOp1, syncOp2) => syncOp1.Merge( syncOp2 ) );
			
			OperationQueue.@_.TryRemoveLastOperationSameAs( this );
			OperationQueue.@_.Enqueue( syncOp );
		}

		/// <summary>
		/// This is a fixed, static set: zone data, the deroga string and predictions.
		/// </summary>
		private static IEnumerable<Entities.eDataItemId> _ItemsToSync
		{
			get
			{
				yield return Entities.eDataItemId.GetZoneData;
				yield return Entities.eDataItemId.GetZoneDerogaString;
				yield return Entities.eDataItemId.GetZonePredictions;
			}
		}

		internal override void Undo()
		{
			Database.@_.ZoneData.AddOrUpdate( m_prevZoneData );
		}

		public override bool HasTargetZone => true;

		public override string DebugInfo
		{
			get
			{
				// A disabled deroga shows no temperature or expiry time.
				if( !m_newDeroga.Enabled )
					 return "disabled";
				
				return $"{m_newDeroga.Temperature} until {m_newDeroga.ExpiresOn.TimeOfDay.ToShortTimeString()}";
			}
		}

		public bool CanResync => true;

		/// <summary>
		/// This always offers a user-triggered reload of home data, whatever the outcome was.
		/// </summary>
		public UtilsLite.Option<AsyncOperationBase> CreateResyncOperation()
		{
			return new ReloadHomeDataAsyncOperation( m_appState, fromUser: true);
		}
	}
}
