/*
 * Keeps the static measurement-system flag used by proxies in step with plant records as they are
 * added or changed in the database. It also clears the pending operation queue whenever a
 * gateway's plant switches measurement system. Run wires the handler to both database events, and
 * the handler tracks the last system seen per gateway in a locked dictionary.
 */
using System;
using System.Collections.Generic;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Core
{
    public class AppBootstrapper : InjectableBase, IAppBootstrapper
    {
        public readonly Injectable<ReadOnlyAppState> AppState;
        public readonly Injectable<IDatabase> Database;
        public readonly Injectable<IAsyncOperationQueue> OperationQueue;

        /// <summary>
        /// Last measurement system seen for each gateway id; it is written only on a gateway's
        /// first sighting or when its system changes.
        /// </summary>
        private readonly Dictionary<string, eMeasurementSystem> m_dict = new Dictionary<string, eMeasurementSystem>();

        public AppBootstrapper()
        {
            AppState = new Injectable<ReadOnlyAppState>();
            Database = new Injectable<IDatabase>();
            OperationQueue = new Injectable<IAsyncOperationQueue>();
        }

        public void Run()
        {
            // Detaching before attaching keeps a second call to Run from leaving the handler
            // attached twice.
            Database.Value.EntityChanged -= _Handle_Database_EntityChanged;
            Database.Value.EntityAdded -= _Handle_Database_EntityChanged;
            Database.Value.EntityChanged += _Handle_Database_EntityChanged;
            Database.Value.EntityAdded += _Handle_Database_EntityChanged;
        }

        private void _Handle_Database_EntityChanged(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            var plant = e.Value as Plant;
            if (plant == null)
            {
                return;
            }

            if (plant.GatewayId == AppState.Value.CurrentGatewayId)
            {
                ProxyBase.UsMeasurementSystem = (plant.MeasurementSystem == eMeasurementSystem.UsCustomary);
            }

            eMeasurementSystem prev;
            var notFound = false;
            lock (m_dict)
            {
                notFound = !m_dict.TryGetValue(plant.GatewayId, out prev);
            }

            // Example: gateway "A" first arrives as metric, so it is only recorded and the queue
            // is untouched; a later update to UsCustomary differs from the stored value, so every
            // queued operation is dropped and the entry is overwritten.
            var changed = false;
            if (!notFound)
            {
                if (prev != plant.MeasurementSystem)
                {
                    OperationQueue.Value.RemoveWhere(_ => true);
                    changed = true;
                }
            }
            else
            {
                changed = true;
            }

            if (changed)
            {
                lock (m_dict)
                {
                    m_dict[plant.GatewayId] = plant.MeasurementSystem;
                }
            }
        }
    }
}
