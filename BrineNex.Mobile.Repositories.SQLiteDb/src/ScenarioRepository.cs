/*
 * Serves scenarios (named weekly plans) from two sources: four built-in plans created on demand by
 * factory delegates, and user-defined plans stored in SQLite through the base repository. Get and
 * TryGet check the factory table first, so a built-in name is answered in memory and never queried
 * in the database. Matching finds scenarios whose plan equals a given plan in up to three stages.
 * For ComfortOrReduced plans it first compares a clone with renumbered temperature ids against the
 * built-ins, then it compares the unmodified plan with the built-ins, and finally it queries user
 * records by stored hash and confirms each with full equality. Database queries lock on
 * m_database.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;
using BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Collections;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Repositories.SQLiteDb
{
    /// <summary>
    /// Cache/DB for Scenario class.
    /// </summary>
    internal class ScenarioRepository : RepositoryBase<Scenario, ScenarioRecord>, IScenarioRepository
    {
        #region fields

        /// <summary>
        /// Keys are the reserved built-in scenario names; each Invoke builds the WeeklyPlan for
        /// that scenario instead of reading it from the database.
        /// </summary>
        private readonly Dictionary<string, Func<WeeklyPlan>> m_standardFactories
            = new Dictionary<string, Func<WeeklyPlan>>();

        #endregion // fields

        #region construction and destruction

        internal ScenarioRepository(SqlDatabase database, ISqlObjMapper objMapper, IClock clock)
            : base(database, objMapper, clock)
        {
            // Dictionary.Add throws on a duplicate key, so each reserved name can be registered
            // only once.
            m_standardFactories.Add("__AlwaysOn__", StandardScenarioFactory.CreateAlwaysOn);
            m_standardFactories.Add("__Family__", StandardScenarioFactory.CreateFamily);
            m_standardFactories.Add("__Midday__", StandardScenarioFactory.CreateMidday);
            m_standardFactories.Add("__NoLunch__", StandardScenarioFactory.CreateNoLunch);
        }

        #endregion // construction and destruction

        #region methods

        /// <summary>
        /// Supports inheritance
        /// </summary>
        /// <param name="record"></param>
        /// <param name="entity"></param>
        protected override void _OnBeforeSaving(ScenarioRecord record, Scenario entity)
        {
            // The stored Hash comes from the plan's full GetHashCode, which the user-defined stage
            // of Matching filters on, so both places must use the same hash function.
            record.Hash = entity.WeeklyPlan.GetHashCode();
        }


        #endregion //methods

        #region IScenarioRepository implementation

        public bool Remove(string name)
        {
            // Only Name is set on this scenario; every other member keeps its default value.
            var scenaraio = new Scenario { Name = name };
            return Remove(scenaraio);
        }

        public Scenario TryGet(string name)
        {
            // Null or empty names are rejected here, before ContainsKey, which would throw on a
            // null key.
            Check.That<PreCondition>().WithId("150311105630")
                .IsNotNullOrEmpty(name);

            #region standard scenario

            // A built-in name is answered from its factory, and its Hash uses GetHashCode, whereas
            // Standard uses ShallowHashCode.
            if (m_standardFactories.ContainsKey(name))
            {
                var weeklyPlan = m_standardFactories[name].Invoke();

                return new Scenario
                {
                    Name = name,
                    WeeklyPlan = weeklyPlan,
                    Hash = weeklyPlan.GetHashCode()
                };
            }

            #endregion // standard scenario

            // Names that are not reserved fall through to the base lookup.
            return base.TryGet(name);
        }

        public Scenario Get(string name)
        {
            Check.That<PreCondition>().WithId("150311105731")
                .IsNotNullOrEmpty(name);

            #region standard scenario

            // This is the same built-in short-circuit as in TryGet, so a reserved name never
            // reaches base.Get.
            if (m_standardFactories.ContainsKey(name))
            {
                var weeklyPlan = m_standardFactories[name].Invoke();

                return new Scenario
                {
                    Name = name,
                    WeeklyPlan = weeklyPlan,
                    Hash = weeklyPlan.GetHashCode()
                };
            }

            #endregion // standard scenario

            return base.Get(name);
        }

        public IList<Scenario> Standard()
        {
            // The capacity matches the four factories registered in the constructor.
            var result = new List<Scenario>(4); // predim - 4 standard scenarios supported at present

            foreach (var factory in m_standardFactories)
            {
                var wPlan = factory.Value.Invoke();

                // Hash is set from ShallowHashCode, so Matching can prefilter with the same
                // function before it calls ShallowEquals.
                result.Add(new Scenario
                {
                    Name = factory.Key,
                    WeeklyPlan = wPlan,
                    Hash = wPlan.ShallowHashCode()
                });
            }

            return result;
        }

        public IList<Scenario> UserDefined()
        {
            lock (m_database)
            {
                // The first ToArray loads the filtered, name-sorted records while the lock is
                // held, before _ToEntity maps them.
                return _Connection.Query<ScenarioRecord>()
                    .Where(rec => rec.UserDefined)
                    .OrderBy(x => x.Name)
                    .ToArray()
                    .Select(_ToEntity)
                    .ToArray();
            }
        }

        public IList<Scenario> Matching(WeeklyPlan weeklyPlan, eMeasurementSystem measurementSystem)
        {
            Check.That<PreCondition>().WithId("150309124553").IsNotNull(weeklyPlan);

            // The precondition above sits outside this try, so its failure is not absorbed by the
            // catch below.
            try
            {
                var standardScenarios = Standard();

                #region like always on (for grid programming)

                // Grid-programmed plans are compared by the pattern of their temperatures rather
                // than by the actual ids.
                if (weeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
                {
                    var cloned = weeklyPlan.Clone();
                    // This collects the distinct temperature ids from the Monday daily plans in
                    // ascending order, for example [3, 7].
                    var ids = cloned.DailyPlans(DayOfWeek.Monday)
                        .Select(x => x.Value)
                        .SelectMany(x => x.Slices)
                        .Select(x => x.TemperatureId)
                        .Distinct()
                        .OrderBy(x => x)
                        .ToList();

                    #region less than two slices

                    // With fewer than two distinct ids, the plan can only be AlwaysOn. If applying
                    // AlwaysOn leaves the clone shallow-equal to the input, that scenario is
                    // returned; otherwise the result is empty and the later stages are skipped.
                    if (ids.Count < 2)
                    {
                        standardScenarios
                            .First(x => x.Name == "__AlwaysOn__")
                            .Apply(cloned, measurementSystem);

                        if (cloned.ShallowEquals(weeklyPlan))
                        {
                            return standardScenarios.Where(x => x.Name == "__AlwaysOn__").ToArray();
                        }

                        return EmptyList<Scenario>.Instance;
                    }

                    #endregion // less than two slices

                    #region adjust temperature ids

                    // Each slice's temperature id is replaced by its rank in ids, so with ids [3,
                    // 7] a slice at 7 becomes 1. The day is cleared and refilled because the
                    // changed slices are new objects.
                    foreach (var item in cloned.DailyPlans(DayOfWeek.Monday))
                    {
                        DailyPlan dayPlan = item.Value;

                        DaySlice[] changedSlices = dayPlan.Slices
                            .Select(x => x.ChangeTemperature(ids.IndexOf(x.TemperatureId)))
                            .ToArray();

                        dayPlan.Clear();

                        changedSlices.Each(x => { dayPlan.Add(x); });
                    }

                    #endregion // adjust temperature ids

                    // The hash is compared first and ShallowEquals confirms the match, since
                    // different plans can share a hash.
                    int hash = cloned.ShallowHashCode();

                    var result = standardScenarios
                        .Where(x => x.Hash == hash && x.WeeklyPlan.ShallowEquals(cloned)).ToArray();

                    // With no match on the renumbered clone, the unmodified plan is tried next.
                    if(result.Any())
                    {
                        return result;
                    }
                }

                #endregion // like always on (for grid programming)

                #region standard scenarios

                {
                    // The second stage compares the caller's plan as given, with the same
                    // hash-then-ShallowEquals test.
                    int hash = weeklyPlan.ShallowHashCode();

                    var standard = standardScenarios
                        .Where(x => x.Hash == hash && x.WeeklyPlan.ShallowEquals(weeklyPlan));

                    if(standard.Any())
                    {
                        return standard.ToArray();
                    }
                }

                #endregion // standard scenarios

                #region user defined

                {
                    // The database filters on the Hash stored by _OnBeforeSaving, then full Equals
                    // runs in memory on the mapped entities.
                    int hash = weeklyPlan.GetHashCode();
                    lock (m_database)
                    {
                        return _Connection.Query<ScenarioRecord>()
                            .Where(rec => rec.Hash == hash && rec.UserDefined)
                            .ToArray()
                            .Select(_ToEntity)
                            .Where(s => s.WeeklyPlan.Equals(weeklyPlan))
                            .ToArray();
                    }
                }

                #endregion // user defined
            }
            catch (DiagnosticException x)
            {
                // A DiagnosticException is reported and yields an empty list; any other exception
                // propagates to the caller.
                ExceptionManager.Manage(x);

                return EmptyList<Scenario>.Instance;
            }
        }

        public IList<Scenario> StandardAndUserDefined()
        {
            // The built-in scenarios come first in factory order, followed by the user-defined
            // ones sorted by name, in a new list.
            return Standard()
                .Concat(UserDefined())
                .ToList();
        }

        #endregion // IScenarioRepository
    }
}
