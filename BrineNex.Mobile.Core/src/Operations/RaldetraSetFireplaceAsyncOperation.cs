/*
 * Turns a zone's fireplace function on until a given time, or off when that time is null, for the
 * app state's current gateway and zone. OnBeforeEnqueue applies the change to the local database
 * ahead of the server, keeping a clone for Undo. When activating on a zone that is off, it also
 * switches the zone to ManualNight or Manual. _DoRunAsync replays the same steps against the zone
 * proxy, so OnBeforeEnqueue must run first. OnAfterEnqueue drops pending outside-temperature and
 * sync operations and queues one merged sync.
 */
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class RaldetraSetFireplaceAsyncOperation : AsyncOperationBase
    {
        public RaldetraSetFireplaceAsyncOperation( AppStateSnapshot appState, DateTime? expiresOn ) : base( eOperationId.RaldetraSetFireplace, appState )
        {
            m_expiresOn = expiresOn;
        }

        bool _ActivatingFireplace
        {
            get
            {
                return m_expiresOn != null;
            }
        }

        protected override async Task< IResultInfo<Null> > _DoRunAsync()
        {
            // m_prevZoneData is only assigned in OnBeforeEnqueue, so this catches a run without
            // that step.
            Check.That< Assertion >().WithId( "160414102652" ).IsNotNull( m_prevZoneData );

            var cancellationToken                 = m_cancellationTokenSource.Token;
            var prevFireplaceUntil                = m_prevZoneData.FireplaceUntil;

            // The mode change is sent before the fireplace request, and its failure returns before
            // the fireplace call is made. When deactivating, m_isOff stays false, so only the
            // fireplace call runs.
            if( _ActivatingFireplace == true && m_isOff == true )
            {
                var raldetraModeProxyResult           = await ZoneProxy._.SetMode         ( m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, m_newMode, m_prevZoneData.Mode.Value, cancellationToken );

                if( raldetraModeProxyResult.Success == false )
                {
                    return ResultInfo.Failure();
                }
            }

            // Both the new expiry and the FireplaceUntil held before the change are passed to the
            // proxy.
            var raldetraFireplaceProxyResult              = await ZoneProxy._.SetFireplace( m_appState.AuthToken, m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber, m_expiresOn, prevFireplaceUntil, cancellationToken);

            if( raldetraFireplaceProxyResult.Success == false )
            {
                return ResultInfo.Failure();
            }

            return ResultInfo.Success();
        }

        internal override void OnBeforeEnqueue()
        {
            var zoneData                              =         Database._.ZoneData.Get( m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber );

            // The clone is taken before any field changes, so Undo restores the zone exactly as it
            // was.
            m_prevZoneData                            = zoneData.Clone();

            if( _ActivatingFireplace == true )
            {
                m_isOff                               = zoneData.Mode.Value  == eZoneMode.Off;

                if( m_isOff == true )
                {
                    // Example: an Off zone whose allowed options include ManualNight becomes
                    // ManualNight, and one without it becomes Manual.
                    if( zoneData.Mode.AllowedOptions.Contains( eZoneMode.ManualNight ) )
                    {
                        m_newMode                     = eZoneMode.ManualNight;
                    }
                    else
                    {
                        m_newMode                     = eZoneMode.Manual;
                    }

                    zoneData.Mode.Value               = m_newMode;
                } 
            }

            zoneData.FireplaceUntil                   = m_expiresOn;

            // Prediction runs after mode and FireplaceUntil are set, so the stored desired
            // temperature reflects the new state.
            Predictor._.Predict( zoneData );

            Database._.ZoneData.AddOrUpdate( zoneData );
        }

        internal override void OnAfterEnqueue( )
        {
            RemoveFromQueue( eOperationId.RaldetraSetOutsideTemp );

            // Removed sync operations are merged into one new sync covering zone data and
            // settings, which is enqueued after this operation.
            var syncOperations = RemoveFromQueue( eOperationId.RaldetraSynchronizeData );

            var mergedSync = new SynchronizeDataAsyncOperation( m_appState, _ItemsToSync );

            foreach( var syncOp in syncOperations.OfType<SynchronizeDataAsyncOperation>() )
            {
                mergedSync = mergedSync.Merge( syncOp );
            }

            OperationQueue._.TryRemoveLastOperationSameAs( this );
            OperationQueue._.Enqueue( mergedSync );
        }

        static IEnumerable< eDataItemId > _ItemsToSync
        {
            get
            {
                yield return     eDataItemId.RaldetraZoneData;
                yield return     eDataItemId.RaldetraZoneSettings;
            }
        }

        internal override void Undo()
        {
            Database._.ZoneData.AddOrUpdate( m_prevZoneData );
        }



        readonly       DateTime?                     m_expiresOn;
        ZoneData                                     m_prevZoneData;
        bool                                         m_isOff;
        /// <summary>
        /// Invalid until OnBeforeEnqueue picks a mode, and only read when m_isOff is true.
        /// </summary>
        eZoneMode                                    m_newMode                      = EnumHelper<eZoneMode>.Invalid;

        public override Boolean                      HasTargetZone                  { get { return true; } }



        public readonly Injectable< IZoneProxy >     ZoneProxy                      = new Injectable< IZoneProxy >();
        public readonly Injectable< IPredictor   >   Predictor                      = new Injectable< IPredictor >();
    }
}
