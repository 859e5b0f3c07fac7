/*
 * Changes the comfort and economy temperatures of a heating, cooling or hot-water program by
 * applying them locally first and then remotely. OnBeforeEnqueue clones the current zone or plant
 * record as a snapshot and then writes the new values into the local Database. _DoRunAsync reads
 * the old values from that snapshot and sends old and new pairs to the matching proxy.
 * OnAfterEnqueue replaces any queued synchronization of the same data with a fresh one. Undo puts
 * the snapshot back.
 */
using System;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core.Operations
{
    /// <summary>
    /// Imposta temperatura di comfort/economy del programma specificato.
    /// </summary>
    public class SetBsbTemperatureAsyncOperation : AsyncOperationBase
    {
        /// <summary>
        /// Decides the operation id given to the base, which record is touched and which proxy is
        /// called.
        /// </summary>
        private readonly eProgId m_progId;
        private readonly decimal m_newComfortTemp;
        private readonly decimal m_newEconomyTemp;

        /// <summary>
        /// Snapshots set by OnBeforeEnqueue. Only the one matching the program kind gets a value,
        /// and _DoRunAsync and Undo read it, so that method must have run first.
        /// </summary>
        private BsbPlantData m_prevPlantData;
        private BsbZoneData m_prevZoneData;

        public readonly Injectable<IBsbPlantDataProxy> PlantDataProxy = new Injectable<IBsbPlantDataProxy>();
        public readonly Injectable<IBsbZoneProxy> ZoneDataProxy = new Injectable<IBsbZoneProxy>();

        /// <summary>
        /// Dhw maps to SetDhwTemperatures, and every other program id maps to SetZoneTemperatures.
        /// </summary>
        public SetBsbTemperatureAsyncOperation(AppStateSnapshot appState, eProgId progId, decimal newComfortTemp,
            decimal newEconomyTemp)
            : base(progId == eProgId.Dhw ? eOperationId.SetDhwTemperatures : eOperationId.SetZoneTemperatures, appState)
        {
            m_progId = progId;
            m_newComfortTemp = newComfortTemp;
            m_newEconomyTemp = newEconomyTemp;
            m_progId = progId;
        }

        public override bool HasTargetZone
        {
            // A program with no zone yields 0 through ValueOrDefault(0) and so counts as having no
            // target zone. Undo relies on this to pick the snapshot.
            get { return ProgIdHelper.Zone(m_progId).ValueOrDefault(0) > 0; }
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;

            decimal oldComfortTemp;
            decimal oldEconomyTemp;

            // Old values come from the snapshot because the Database record already holds the new
            // values. The stored doubles are cast to decimal for comparison.
            switch (ProgIdHelper.ToKind(m_progId))
            {
                case eTimeProgKind.Ch:
                    oldComfortTemp = (decimal)m_prevZoneData.ChComfortTemp.Value;
                    oldEconomyTemp = (decimal)m_prevZoneData.ChReducedTemp.Value;
                    break;
                case eTimeProgKind.Cool:
                    oldComfortTemp = (decimal)m_prevZoneData.CoolComfortTemp.Value;
                    oldEconomyTemp = (decimal)m_prevZoneData.CoolReducedTemp.Value;
                    break;
                case eTimeProgKind.Dhw:
                    oldComfortTemp = (decimal)m_prevPlantData.DhwComfortTemp.Value;
                    oldEconomyTemp = (decimal)m_prevPlantData.DhwReducedTemp.Value;
                    break;
                // Only Ch, Cool and Dhw are handled, the same kinds as in OnBeforeEnqueue.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Example: the snapshot holds 21.0 and 18.0 and the request is 21.0 and 17.5. The
            // economy value differs, so the remote call is made. If both pairs match, no call is
            // made and the result is Success.
            if (oldComfortTemp != m_newComfortTemp || oldEconomyTemp != m_newEconomyTemp)
            {
                // The proxy receives the previous pair alongside the new one.
                var oldTemps = new TemperaturesDTO().WithComfort(oldComfortTemp).WithEconomy(oldEconomyTemp);
                var newTemps = new TemperaturesDTO().WithComfort(m_newComfortTemp).WithEconomy(m_newEconomyTemp);

                if (ProgIdHelper.ToKind(m_progId) == eTimeProgKind.Dhw)
                {
                    // An unsuccessful proxy result becomes a Failure result instead of an
                    // exception.
                    if (
                        !
                        (await
                            PlantDataProxy.Instance.SetDhwTemperatures(m_appState.AuthToken, m_appState.CurrentGatewayId,
                                newTemps, oldTemps, token)).Success)
                        return ResultInfo.Failure();
                }
                else
                {
                    var zoneNr = ProgIdHelper.Zone(m_progId).ValueOrDefault();
                    // True only for Cool programs. It is passed to SetTemperatures together with
                    // the zone number.
                    var zoneIsCoolingProg = ProgIdHelper.ToKind(m_progId) == eTimeProgKind.Cool;

                    if (
                        !
                        (await
                            ZoneDataProxy.Instance.SetTemperatures(m_appState.AuthToken, m_appState.CurrentGatewayId, zoneNr,
                                zoneIsCoolingProg, newTemps, oldTemps, token)).Success)
                        return ResultInfo.Failure();
                }
            }

            return ResultInfo.Success();
        }

        /// <summary>
        /// The zone record is fetched by the app state's current zone number. The clone must be
        /// taken before the values are overwritten with the decimals converted to double.
        /// </summary>
        internal override void OnBeforeEnqueue()
        {
            switch (ProgIdHelper.ToKind(m_progId))
            {
                case eTimeProgKind.Ch:
                {
                    var zoneData = Database.Instance.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                    m_prevZoneData = zoneData.Clone();
                    zoneData.ChComfortTemp.Value = Convert.ToDouble(m_newComfortTemp);
                    zoneData.ChReducedTemp.Value = Convert.ToDouble(m_newEconomyTemp);
                    Database.Instance.BsbZoneData.AddOrUpdate(zoneData);
                    break;
                }
                case eTimeProgKind.Cool:
                {
                    var zoneData = Database.Instance.BsbZoneData.Get(m_appState.CurrentGatewayId, m_appState.CurrentZoneNumber);
                    m_prevZoneData = zoneData.Clone();
                    zoneData.CoolComfortTemp.Value = Convert.ToDouble(m_newComfortTemp);
                    zoneData.CoolReducedTemp.Value = Convert.ToDouble(m_newEconomyTemp);
                    Database.Instance.BsbZoneData.AddOrUpdate(zoneData);
                    break;
                }
                case eTimeProgKind.Dhw:
                {
                    var plantData = Database.Instance.BsbPlantData.Get(m_appState.CurrentGatewayId);
                    m_prevPlantData = plantData.Clone();
                    plantData.DhwComfortTemp.Value = Convert.ToDouble(m_newComfortTemp);
                    plantData.DhwReducedTemp.Value = Convert.ToDouble(m_newEconomyTemp);
                    Database.Instance.BsbPlantData.AddOrUpdate(plantData);
                    break;
                }
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Any queued plant or zone synchronization is removed before a new one is enqueued, so
        /// only one follows this change.
        /// </summary>
        internal override void OnAfterEnqueue()
        {
            if (m_progId == eProgId.Dhw)
            {
                RemoveFromQueue(eOperationId.SynchronizePlantData);
                OperationQueue.Instance.Enqueue(new SynchronizeBsbPlantDataAsyncOperation(m_appState));
            }
            else
            {
                RemoveFromQueue(eOperationId.SynchronizeZoneData);
                OperationQueue.Instance.Enqueue(new SynchronizeBsbZoneDataAsyncOperation(m_appState));
            }
        }

        /// <summary>
        /// The previous record is restored with AddOrUpdate. HasTargetZone picks the zone snapshot
        /// and otherwise the plant snapshot.
        /// </summary>
        internal override void Undo()
        {
            if (HasTargetZone)
            {
                Database.Instance.BsbZoneData.AddOrUpdate(m_prevZoneData);
            }
            else
            {
                Database.Instance.BsbPlantData.AddOrUpdate(m_prevPlantData);
            }
        }
    }
}
