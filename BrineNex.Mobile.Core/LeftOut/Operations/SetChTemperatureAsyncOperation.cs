/*
 * Changes the comfort temperature of the current zone by updating the local database first and
 * then sending the change to the zone proxy. OnBeforeEnqueue must run before _DoRunAsync, because
 * it stores a clone of the zone data in m_prevZoneData. The run uses that clone as the old values,
 * and Undo writes it back. OnAfterEnqueue drops any pending zone synchronization for the same
 * gateway and zone. It then queues fresh zone and plant synchronizations at the end of the queue.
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
    public class SetChTemperatureAsyncOperation
        :
        AsyncOperationBase
    {
        #region Fields

        private readonly decimal    m_newValue;
        private ZoneData            m_prevZoneData;

        #endregion

        #region Ctor & dtor

        /// <summary>
        /// The first argument must be the new value, convertible by Convert.ToDecimal (for example
        /// 21.5 gives 21.5m). The AppStateSnapshot may sit anywhere in args and is null if absent.
        /// An empty args throws from First.
        /// </summary>
        public SetChTemperatureAsyncOperation(IEnumerable<object> args)
            :
            base(eOperationId.SetChTemperature,
                 args.OfType<AppStateSnapshot>().FirstOrDefault())
        {
            m_newValue = Convert.ToDecimal(args.First());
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

            // No-op when the value is unchanged: a previous comfort of 20.0 and a new value of
            // 20.0 return success without calling the proxy.
            if (m_newValue == (decimal) m_prevZoneData.ComfortTemp.Value)
                return ResultInfo.Success();

            var cancellation = m_cancellationTokenSource.Token;

            // Built from the pre-change snapshot rather than the database row, because
            // OnBeforeEnqueue has already written the new value there.
            var pastTemeraturesDto  = new TemperaturesDTO
                                        {
                                            Comfort     = (decimal) m_prevZoneData.ComfortTemp.Value,
                                            Economy     = (decimal) m_prevZoneData.EconomyTemp.Value
                                        };

            //  Act
            var newTemperaturesDto  = pastTemeraturesDto.Clone().
                                        WithComfort(m_newValue);

            // Only the comfort value differs between the two DTOs, and economy is sent unchanged
            // in both. For example, old (20, 17) is sent with new (21.5, 17).
            var result      =   await ZoneProxy.SetTemperatures(m_appState.AuthToken,
                                                                m_appState.CurrentGatewayId,
                                                                m_appState.CurrentZoneNumber,
                                                                newTemperaturesDto,
                                                                pastTemeraturesDto,
                                                                cancellation);


            return  result.Success
                        ?   ResultInfo.Success()
                        :   ResultInfo.Failure();
        }

        internal override void OnBeforeEnqueue()
        {
            var zoneData    = Database.ZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);

            //  Update zone-data
            m_prevZoneData      = zoneData.Clone();
            // The clone above is taken before this write so that Undo can restore the old values.
            // The prediction then runs on the updated zone before it is saved.
            zoneData.ComfortTemp.Value  = (double) m_newValue;
            Predictor.Predict(zoneData);

            Database.ZoneData.AddOrUpdate(zoneData);
        }

        /// <summary>
        /// Removed sync requests for this zone pass on their comfort-skip flag, so if any of them
        /// had it set, the new one does too. If none were removed, Any yields false.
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
