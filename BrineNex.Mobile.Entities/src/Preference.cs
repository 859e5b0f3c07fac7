/*
 * Stores the app's user preferences as a single entity whose Id must always be "Default".
 * Alongside various never-show flags and counters, it keeps the set of plants with geofencing
 * enabled. That set always ignores case and is never null, because both the constructor and the
 * setter build a new case-insensitive set.
 */
namespace BrineNex.Mobile.Entities
{
    using System;
    using System.Collections.Generic;

    using SQLite.Repos;

    using UtilsLite;
    using StringComparer = System.StringComparer;
    using UtilsLite.Diagnostics;
    using UtilsLite.Extensions;

    public class Preference : IEntity, IValidatable
    {
        /// <summary>
        /// Case-insensitive, so "GW1" and "gw1" count as one plant.
        /// </summary>
        private HashSet<String> m_plantsWithGeofencing;

        public Preference()
        {
            Id = DefaultId;
            m_plantsWithGeofencing = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Validate only accepts this id, and the constructor assigns it, so the store holds one
        /// preference row.
        /// </summary>
        public const String DefaultId = "Default";
        public String Id { get; set; }

        public void Validate()
        {
            Check.That<Invariant>().WithId("151123120336").IsTrue(Id == DefaultId);
        }

        object IEntity.PrimaryKey
        {
            get { return Id; }
        }

        public DateTime LastUpdate { get; set; }
        public bool NeverShowMeteringDisclaimer { get; set; }
        public bool NeverShowCurrencyDisclaimer { get; set; }
        public bool NeverShowVirtZonesDisclaimer { get; set; }
        public bool NeverShowTimeProgTutorial { get; set; }
        public bool NeverShowEditDayTutorial { get; set; }
        public bool NeverShowConsumptionDetailsTutorial { get; set; }
        public bool NeverShowFlameFanInfo { get; set; }

        /// <summary>
        /// The getter returns the live set, so adding or removing through it changes this object
        /// directly.
        /// </summary>
        public HashSet<string> PlantsWithGeofencing
        {
            get { return m_plantsWithGeofencing; }
            set
            {
                // Rebuilds the set instead of keeping the caller's, so the case-insensitive
                // comparer always applies; null becomes empty, and {"GW1","gw1"} becomes one
                // entry.
                var tmp = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                value.EmptyIfNull().Each(x => tmp.Add(x));
                m_plantsWithGeofencing = tmp;
            }
        }
        public bool ShowConsumptionsAsCurrency { get; set; }
        public int TipsCounter { get; set; }
        public bool ShowDonutConsumptionsAsCurrency { get; set; }
        public bool NeverShowRemoteControlRequests { get; set; }
        public bool NeverShowGuidedTour { get; set; }
        public bool NeverShowZigbeeActiveDisclaimer { get; set; }
        public String AppVersion { get; set; }
    }
}
