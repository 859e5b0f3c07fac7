/*
 * Sets the comfort and economy buffer temperatures for either cooling or heating. Before queuing,
 * it reads the two matching data items for the current gateway, keeps them as the previous values
 * and stores clones that carry the new values. Running sends both items in one SetItems call, and
 * Undo writes the kept items back. After queuing, it removes queued ReloadTimeProgTemp operations
 * and queues a sync over all four buffer temperature items. Any removed
 * SynchronizeDataAsyncOperation is merged into that sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using BrineNex.Mobile.Core.Services;
using SQLite.Repos;
using eId = BrineNex.Mobile.Entities.eDataItemId;
using eType = BrineNex.Mobile.Core.Operations.SetBufferTemperatureAsyncOperation.eTemperatureType;
using static BrineNex.Mobile.Entities.eDataItemId;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetBufferTemperatureAsyncOperation : AsyncOperationBase, IResyncableOperation
    {
        public enum eTemperatureType { Cooling, Heating }
        
        private readonly eType m_type;
        private readonly decimal m_newComfort;
        private readonly decimal m_newEconomy;
        private DataItem m_prevComfort;
        private DataItem m_prevEconomy;

        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

        public SetBufferTemperatureAsyncOperation(AppStateSnapshot appState, eType type, decimal comfort, decimal economy)
            : base(eOperationId.SetBufferTemperature, appState)
        {
            m_type = type;
            m_newComfort = comfort;
            m_newEconomy = economy;
        }

        protected override async Task<IResultInfo<Null>> _DoRunAsync()
        {
            var token = m_cancellationTokenSource.Token;
            // Each entry pairs the previous item with its new value, so OnBeforeEnqueue must have
            // filled m_prevComfort and m_prevEconomy first.
            var list = new List<SetDataItem>
            {
                SetDataItem.New(m_prevComfort, m_newComfort),
                SetDataItem.New(m_prevEconomy, m_newEconomy),
            };
            var result = await DataItemService.Value.SetItems(m_appState.AuthToken, m_appState.CurrentGatewayId, list, token);
            return result.Success ?
                ResultInfo.Success() :
                ResultInfo.Failure();
        }

        internal override void OnBeforeEnqueue()
        {
            var gatewayId = m_appState.CurrentGatewayId;
            m_prevComfort = Database.Value.DataItems.Get(gatewayId, 0, _GetComfortDataItem(m_type));
            m_prevEconomy = Database.Value.DataItems.Get(gatewayId, 0, _GetEconomyDataItem(m_type));
            // The originals stay unchanged for Undo, and only the clones get the new values and
            // are saved.
            var newComfort = m_prevComfort.CloneMe();
            newComfort.Value = m_newComfort;
            Database.Value.DataItems.AddOrUpdate(newComfort);
            var newEconomy = m_prevEconomy.CloneMe();
            newEconomy.Value = m_newEconomy;
            Database.Value.DataItems.AddOrUpdate(newEconomy);
        }

        /// <summary>
        /// Picks the economy item for the chosen type, for example Heating gives
        /// Buf_Temp_Economy_heating. A value outside the enum throws.
        /// </summary>
        private eId _GetEconomyDataItem(eType type)
        {
            switch (type)
            {
                case eType.Cooling: return Buf_Temp_Economy_cooling;
                case eType.Heating: return Buf_Temp_Economy_heating;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Picks the comfort item the same way, for example Cooling gives Buf_Temp_Comfort_cooling.
        /// </summary>
        private static eId _GetComfortDataItem(eType type)
        {
            switch (type)
            {
                case eType.Cooling: 
                    return Buf_Temp_Comfort_cooling;
                case eType.Heating: 
                    return Buf_Temp_Comfort_heating;
                default:  throw new ArgumentOutOfRangeException();
            }
        }

        internal override void OnAfterEnqueue()
        {
            // RemoveFromQueue returns the removed operations. Those that are
            // SynchronizeDataAsyncOperation are merged into the new sync before it is queued.
            var prevOps = RemoveFromQueue(eOperationId.ReloadTimeProgTemp);
            var op = new SynchronizeDataAsyncOperation(m_appState, _ItemsToSync());
            prevOps.OfType<SynchronizeDataAsyncOperation>().Each(x => op.Merge(x));
            OperationQueue.Value.Enqueue(op);
        }

        internal override void Undo()
        {
            Database.Value.DataItems.AddOrUpdate(m_prevComfort);
            Database.Value.DataItems.AddOrUpdate(m_prevEconomy);
        }

        /// <summary>
        /// Resync reloads the four buffer temperature items with an always-expired cache policy, so
        /// cached values are not reused.
        /// </summary>
        public Option<AsyncOperationBase> CreateResyncOperation() => 
            new ReloadTimeProgTempAsyncOperation(m_appState, CacheExpirationPolicy.AlwaysExpired, _ItemsToSync(), false);

        /// <summary>
        /// Yields all four items whatever m_type is, so both the cooling pair and the heating pair
        /// are synced and reloaded.
        /// </summary>
        private static IEnumerable<eId> _ItemsToSync()
        {
            yield return Buf_Temp_Comfort_cooling;
            yield return Buf_Temp_Comfort_heating;
            yield return Buf_Temp_Economy_cooling;
            yield return Buf_Temp_Economy_heating;
        }

        public bool CanResync => true;
    }
}
