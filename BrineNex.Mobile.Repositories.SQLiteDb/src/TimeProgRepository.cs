/*
 * Stores weekly time programs keyed by gateway and program id, and builds default programs when
 * none is stored. Before a record is saved, it copies the measurement system of the owning plant
 * if that plant is stored, then lets TimeProgHelper adjust extended weekly plans. GetOrDefault
 * reads the plant and its features to choose between a plain plan and an extended plan with 12
 * daily switches. For zone programs, the extended plan's limits come from the zone's comfort
 * setpoint data item, bounded by metric or imperial defaults. Lookups by gateway hold the database
 * lock while querying.
 */
using System;
using System.Linq;
using SQLite;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Entities.Infrastructure;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    ///Thread-safe and Repository-pattern-compliant class used to access TimeProg entities.
    internal class TimeProgRepository : RepositoryBase<TimeProg, TimeProgRecord>, ITimeProgRepository
    {
        internal TimeProgRepository(SqlDatabase database, ISqlObjMapper objMapper, UtilsLite.IClock clock) :
            base(database, objMapper, clock)
        {
        }

        #region RepositoryBase impl

        /// <summary>
        /// The fix-ups run before the base saving step. Because the plant lookup uses TryGet, a
        /// program whose plant is not stored keeps the MeasurementSystem it already has.
        /// </summary>
        protected override void _OnBeforeSaving(TimeProgRecord record, TimeProg entity)
        {
            //1. Set db info
            var plant = m_database.Plants.TryGet(record.GatewayId);
            if (plant != null)
            {
                record.MeasurementSystem = plant.MeasurementSystem;
            }

            //2. Fix time progs
            TimeProgHelper.FixExtendedWeeklyPlanIfNeeded(entity, m_database);

            base._OnBeforeSaving(record, entity);
        }

        #endregion //RepositoryBase impl

        #region ITimeProgRepository impl

        public void Remove(string gatewayId, eProgId progId)
        {
            // Only GatewayId and ProgId are filled in, the two fields that TimeProg.MakeKey
            // combines in the lookups below, so the dummy stands for the stored program with that
            // key.
            var dummy = new TimeProg();
            dummy.GatewayId = gatewayId;
            dummy.ProgId = progId;

            Remove(dummy);
        }

        public TimeProg TryGet(string gatewayId, eProgId progId)
        {
            var pk = TimeProg.MakeKey(gatewayId, progId);
            return TryGet(pk);
        }

        public TimeProg Get(string gatewayId, eProgId progId)
        {
            var pk = TimeProg.MakeKey(gatewayId, progId);
            return Get(pk);
        }

        public IList<TimeProg> Where(string gatewayId)
        {
            Check.That<PreCondition>().WithId("710201001207").IsNotNull(gatewayId);

            // The query filters by gateway and orders by ProgId inside the lock. The first ToArray
            // runs it before records are mapped, and the second hands the caller a finished array,
            // so no lazy query is evaluated after the lock is released.
            lock (m_database)
            {
                return _Connection
                    .Query<TimeProgRecord>()
                    .Where(rec => rec.GatewayId == gatewayId)
                    .OrderBy(rec => rec.ProgId)
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }

        public TimeProg GetOrDefault(string gatewayId, eProgId progId)
        {
            var ret = TryGet(gatewayId, progId);
            if (ret != null)
            {
                return ret;
            }

            // Get is used here rather than TryGet, and plant and plantFeatures are dereferenced
            // below with no null check.
            var plant = m_database.Plants.Get(gatewayId);
            var plantFeatures = m_database.PlantFeatures.Get(gatewayId);

            WeeklyPlan plan;
            // Only a plant flagged IsGalevo whose features report HasExtendedTimeProg gets an
            // extended plan; every other case falls to the plain plan at the end.
            if ((plant.IsGalevo) && (plantFeatures.HasExtendedTimeProg))
            {
                if (ProgIdHelper.IsDhwProg(progId))
                {
                    // Hot-water programs get an extended plan built with the same constructor
                    // arguments as the plain plan, so no zone setpoint data is read for them.
                    plan = new WeeklyPlan(null, 0, 0, 0) { IsExtended = true, MaxDailySwitches = 12 };
                }
                else
                {
                    // A program id without a zone yields whatever ValueOrDefault returns, and the
                    // assertion accepts only zones 1 to 6.
                    int zone = ProgIdHelper.Zone(progId).ValueOrDefault();
                    Check.That<Assertion>().WithId("171116132613").IsTrue((zone >= 1) && (zone <= 6));

                    // Plants with virtual zones read the VZ comfort setpoint item instead of the
                    // regular one. Either item may be absent, so the result is checked with
                    // IsDefined before its limits are used.
                    var min_max_step = m_database.PlantFeatures.GetOrDefault(gatewayId).HasVirtualZones
                        ? m_database.DataItems.TryGet(gatewayId, zone, eDataItemId.TempSetRoomComfortVzC)
                                       .ToNumericVariable()
                        : m_database.DataItems.TryGet(gatewayId, zone, eDataItemId.TempSetRoomComfortC)
                                       .ToNumericVariable();

                    decimal min;
                    decimal max;
                    decimal step;
                    if (min_max_step.IsDefined())
                    {
                        // The limits are the overlap of the unit-system defaults and the item's
                        // range, while the step comes from the item alone. Example: metric
                        // defaults 10 to 30 with an item range of 5 to 28 give min 10 and max 28.
                        _DefaultMinMax(plant.MeasurementSystem, out min, out max);
                        min = Math.Max(min, Convert.ToDecimal(min_max_step.Min));
                        max = Math.Min(max, Convert.ToDecimal(min_max_step.Max));
                        step = Convert.ToDecimal(min_max_step.Step);
                    }
                    else
                    {
                        // Without a usable data item, the plan uses the unit-system defaults and a
                        // step of 0.5.
                        step = 0.5m;//safe default
                        _DefaultMinMax(plant.MeasurementSystem, out min, out max);
                    }

                    plan = new WeeklyPlan(min, max, step, null) { IsExtended = true, MaxDailySwitches = 12 };
                }
            }
            else
            {
                plan = new WeeklyPlan(null, 0, 0, 0);
            }

            ret = new TimeProg()
            {
                GatewayId = gatewayId,
                ProgId = progId,
                WeeklyPlan = plan,
            };
            // The default is validated but never saved here, so each call rebuilds it until a
            // caller stores it.
            ret.Validate();

            return ret;
        }

        /// <summary>
        /// Metric gives 10 to 30, and every other measurement system gives 50 to 86.
        /// </summary>
        private void _DefaultMinMax(eMeasurementSystem umSys, out decimal min, out decimal max)
        {
            if (umSys == eMeasurementSystem.Metric)
            {
                min = 10.0m;
                max = 30.0m;
            }
            else
            {
                min = 50.0m;
                max = 86.0m;
            }
        }
        #endregion //ITimeProgRepository impl
    }
}
