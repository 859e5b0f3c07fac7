/*
 * Stores a named weekly time program that can be copied into another weekly plan. When the modes
 * differ, it translates between comfort-or-reduced programs and temperature-range programs for the
 * chosen measurement system.
 */
using System;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Entities
{
    public class Scenario : IValidatable, IEntity
    {
        public const string AlwaysOn = "__AlwaysOn__";
        public const string Family = "__Family__";
        public const string NoLunch = "__NoLunch__";
        public const string Midday = "__Midday__";
        
        public string Name { get; set; }
        public DateTime LastUpdate { get; set; }
        
        public void Validate()
        {
            Check.That<Invariant>().WithId("710201001711").IsNotNullOrEmpty(Name);
            Check.That<Invariant>().WithId("710201001712").IsNotNull(WeeklyPlan);
        }

        object IEntity.PrimaryKey
        {
            get { return Name; }
        }

        /// <summary>
        /// The comfort and reduced set points. The metric values are in degrees Celsius and the US
        /// values are their Fahrenheit equivalents (20 °C = 68 °F, 17.5 °C = 63.5 °F).
        /// </summary>
        static readonly decimal k_comfort_si = 20;
        static readonly decimal k_reduced_si = 17.5m;
        static readonly decimal k_comfort_us = 68;
        static readonly decimal k_reduced_us = 63.5m;
        
        public WeeklyPlan WeeklyPlan { get; set; }
        public bool UserDefined { get; set; }
        public int Hash { get; set; }

        public void Apply(WeeklyPlan destination, eMeasurementSystem measurementSystem)
        {
            // A null destination fails the precondition. WeeklyPlan is read without a check and is
            // expected to be set, as Validate requires.
            Check.That<PreCondition>().WithId("180522124604").IsNotNull(destination);

            // Each day is handled on its own, in one of three ways chosen by the pair of plan
            // modes.
            foreach (var dayOfWeek in EnumHelper<DayOfWeek>.Values)
            {
                var dplScenario = WeeklyPlan[dayOfWeek];
                var dplDestination = destination[dayOfWeek];

                if (destination.Mode == eTimeProgMode.TempRange && WeeklyPlan.Mode == eTimeProgMode.ComfortOrReduced)
                {
                    int comfort;
                    int reduced;
                    if (measurementSystem == eMeasurementSystem.Metric)
                    {
                        // Looks up the destination's id for each set point, so the new slices
                        // refer to entries of the destination plan rather than the scenario's.
                        reduced = destination.GetTemperatureId(k_reduced_si);
                        comfort = destination.GetTemperatureId(k_comfort_si);
                    }
                    else
                    {
                        reduced = destination.GetTemperatureId(k_reduced_us);
                        comfort = destination.GetTemperatureId(k_comfort_us);
                    }

                    // Id 1 becomes the comfort id and every other id becomes the reduced id.
                    // ToArray reads all slices before the destination day is cleared.
                    var slices = dplScenario
                        .Slices
                        .Select(x => new DaySlice(x.LowerBound, x.RoundedUpperBound, x.TemperatureId == 1 ? comfort : reduced))
                        .ToArray();

                    dplDestination.Clear();
                    foreach (var slice in slices)
                        dplDestination.Add(slice);
                }
                else if (destination.Mode == eTimeProgMode.ComfortOrReduced && WeeklyPlan.Mode == eTimeProgMode.TempRange)
                {
                    // Temperatures are read through the scenario plan's own converter, because the
                    // ids in these slices belong to that plan.
                    var convert = dplScenario.WeeklyPlan.Convert;

                    decimal threshold;
                    if (measurementSystem == eMeasurementSystem.Metric)
                        threshold = k_comfort_si;
                    else
                        threshold = k_comfort_us;
                    
                    // A slice at or above the comfort set point becomes 1, otherwise 0. In metric,
                    // for example, 20 °C maps to 1 and 19.5 °C maps to 0.
                    var slices = dplScenario
                        .Slices
                        .Select(x => new DaySlice(x.LowerBound, x.RoundedUpperBound, convert.FromId(x.TemperatureId) >= threshold ? 1 : 0))
                        .ToArray();

                    dplDestination.Clear();
                    foreach (var slice in slices)
                        dplDestination.Add(slice);
                }
                else
                {
                    // The modes need no translation here, so the scenario's day plan is assigned
                    // through the destination's indexer as is.
                    destination[dayOfWeek] = dplScenario;
                }
            }
        }
    }
}
