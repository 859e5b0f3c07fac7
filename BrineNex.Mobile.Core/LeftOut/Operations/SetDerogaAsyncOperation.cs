/*
 * Replaces the Deroga of the current zone by updating the local database first and then sending
 * the new and previous Deroga values to the zone proxy. The lifecycle matches the comfort
 * temperature operation. OnBeforeEnqueue saves a clone of the zone data for the run and for Undo.
 * OnAfterEnqueue replaces pending zone synchronizations for the same target with fresh zone and
 * plant ones at the end of the queue.
 */
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetDerogaAsyncOperation
        :
        AsyncOperationBase
    {
        #region Fields

        private readonly Deroga     m_newDeroga;
        private ZoneData            m_prevZoneData;

        #endregion

        #region Ctor & dtor

        /// <summary>
        /// The Deroga is found by type anywhere in args and cloned, so later changes to the
        /// caller's object do not reach this operation. With no Deroga in args the field stays
        /// null, and the invariant check below covers that case.
        /// </summary>
        public SetDerogaAsyncOperation(IEnumerable<object> args)
            :
            base(eOperationId.SetDeroga,
                 args.OfType<AppStateSnapshot>().FirstOrDefault())
        {
            var   newDeroga     = args.OfType<Deroga>().FirstOrDefault();

            if  (newDeroga != null)
                m_newDeroga     = newDeroga.Clone();

            Check.That<UtilsLite.Diagnostics.Invariant>().WithId("160414123645").IsNotNull(m_newDeroga);
        }

        #endregion

        #region Properties

        #region Injectables

        [Inject]    public IZoneProxy ZoneProxy { get; set; }

        #endregion

        #endregion

        #region AsyncOperationBase overriden members

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            //  Arrange
            Check.That<Assertion>().WithId("160414102652").IsNotNull(m_prevZoneData);

            var cancellation    = m_cancellationTokenSource.Token;

            // Unlike the temperature operation, there is no unchanged-value shortcut here, so the
            // request is sent whenever the assertion passes.
            var oldDeroga       =   m_prevZoneData.Deroga.Clone();

            // Both values are mapped into fresh DTOs, so the proxy receives the target Deroga and
            // the one it replaces.
            var newDerogaDto    =   ObjMapper.Map(m_newDeroga, new DerogaDTO());

            var oldDerogaDto    =   ObjMapper.Map(oldDeroga, new DerogaDTO());

            //  Act
            var result          =   await ZoneProxy.SetDeroga(m_appState.AuthToken,
                                                              m_appState.CurrentGatewayId,
                                                              m_appState.CurrentZoneNumber,
                                                              newDerogaDto,
                                                              oldDerogaDto,
                                                              cancellation);

            return  result.Success
                        ?   ResultInfo.Success()
                        :   ResultInfo.Failure();
        }


        internal override void OnBeforeEnqueue()
        {
            var zoneData            = Database.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            m_prevZoneData          = zoneData.Clone();
            // m_prevZoneData was cloned before this assignment, so it still holds the old Deroga
            // for the run and for Undo.
            zoneData.Deroga         = m_newDeroga;
            Predictor.Predict(zoneData);

            Database.ZoneData.AddOrUpdate(zoneData);
        }



        /// <summary>
        /// As in the temperature operation, waiting zone syncs for this gateway and zone are
        /// removed. The single replacement inherits the comfort-skip flag if any of them had it
        /// set.
        /// </summary>
        internal override void OnAfterEnqueue()
        {
            //  Ensure no SynchronizeZoneData operations are waiting at the operation-queue
            var syncRequests      =   OperationQueue
                                        .RemoveWhere(x => (x.Id == eOperationId.SynchronizeZoneData)    &&
                                                                (x.TargetGateway == TargetGateway)      &&
                                                                (x.TargetZone == TargetZone));


            //  Inherit the skipComfort flag, if any
            var skipComfort = syncRequests.
                                OfType<SynchronizeZoneDataAsyncOperation>().
                                Any(x => x.SkipComfortTemperatureCheck);

            //  And add the synchronization operations at the end
            OperationQueue.Enqueue(new SynchronizeZoneDataAsyncOperation(m_appState, skipComfort));
            OperationQueue.Enqueue(new SynchronizePlantDataAsyncOperation(m_appState));
        }

        internal override void Undo()
        {
            Database.ZoneData.AddOrUpdate(m_prevZoneData);
        }

        #endregion
    }
}
