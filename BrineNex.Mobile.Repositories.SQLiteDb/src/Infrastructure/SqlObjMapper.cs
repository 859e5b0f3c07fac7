/*
 * Converts domain entities to their SQLite record types and back. The constructor fills a
 * dictionary, keyed by the (source type, destination type) pair, with delegates that forward to an
 * overload of SqlObjMapperImpl.Map. The generic Map looks up the delegate for its own type
 * arguments and invokes it. Pairs are added only in the constructor, so the set of supported
 * conversions is fixed once an instance exists, and Map only reads the dictionary.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Repositories.SQLiteDb.DbRecords;


namespace BrineNex.Mobile.Repositories.SQLiteDb.Infrastructure
{
    /// <summary>
    /// Mapper of entity to DAL and DAL to entity objects
    /// </summary>
    public class SqlObjMapper : ISqlObjMapper, SQLite.Repos.ISQLiteObjMapper
    {
        /// <summary>
        /// The key is the pair of declared generic types, not runtime types, so each direction of a
        /// conversion needs its own entry. The stored delegate takes and returns object so that
        /// delegates for different pairs fit in one dictionary.
        /// </summary>
        private readonly Dictionary<Tuple<Type, Type>, Func<Object, Object, Object>> m_dict = new Dictionary<Tuple<Type, Type>, Func<Object, Object, Object>>();//a hashtable such that given two types parameters returns the function to map one to the other

        /// <summary>
        /// Holds the typed conversion overloads, and every registered delegate closes over this
        /// single instance.
        /// </summary>
        readonly SqlObjMapperImpl m_impl = new SqlObjMapperImpl();//our implementation

        /// <summary>
        /// Default constructor
        /// </summary>
        public SqlObjMapper()
        {
            //Login
            _Register<Login, LoginRecord>((src, dest) => m_impl.Map(src, dest));
            // Each entity is registered in both directions. The overload of m_impl.Map is chosen
            // at compile time from TSource and TDest, so a registration compiles only if a
            // matching overload exists and returns TDest.
            _Register<LoginRecord, Login>((src, dest) => m_impl.Map(src, dest));

            //Plant
            _Register<Plant, PlantRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<PlantRecord, Plant>((src, dest) => m_impl.Map(src, dest));

            //Zone
            _Register<Zone, ZoneRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<ZoneRecord, Zone>((src, dest) => m_impl.Map(src, dest));

            //TimeProg
            _Register<TimeProg, TimeProgRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<TimeProgRecord, TimeProg>((src, dest) => m_impl.Map(src, dest));

            //BusError
            _Register<BusError, BusErrorRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<BusErrorRecord, BusError>((src, dest) => m_impl.Map(src, dest));

            //BlockingError
            _Register<BlockingError, BlockingErrorRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<BlockingErrorRecord, BlockingError>((src, dest) => m_impl.Map(src, dest));

            //Sequence
            _Register<SequenceRecord, Sequence>((src, dest) => m_impl.Map(src, dest));
            // The order of the two directions does not matter, since each direction is a distinct
            // key.
            _Register<Sequence, SequenceRecord>((src, dest) => m_impl.Map(src, dest));

            //CO2Report
            _Register<CO2Report, CO2ReportRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<CO2ReportRecord, CO2Report>((src, dest) => m_impl.Map(src, dest));

            //EnergyAccount
            _Register<EnergyAccount, EnergyAccountRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<EnergyAccountRecord, EnergyAccount>((src, dest) => m_impl.Map(src, dest));

            //CatProfile
            _Register<CatProfile, CatProfileRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<CatProfileRecord, CatProfile>((src, dest) => m_impl.Map(src, dest));

            //Preference
            _Register<Preference, PreferenceRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<PreferenceRecord, Preference>((src, dest) => m_impl.Map(src, dest));

            //Scenario
            _Register<Scenario, ScenarioRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<ScenarioRecord, Scenario>((src, dest) => m_impl.Map(src, dest));

            //ActionHistory
            _Register<ActionHistoryRecord, ActionHistoryItem>((src, dest) => m_impl.Map(src, dest));
            _Register<ActionHistoryItem, ActionHistoryRecord>((src, dest) => m_impl.Map(src, dest));

            //BsbPlantData
            _Register<BsbPlantData, BsbPlantDataRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<BsbPlantDataRecord, BsbPlantData>((src, dest) => m_impl.Map(src, dest));

            //BsbZoneData
            _Register<BsbZoneData, BsbZoneDataRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<BsbZoneDataRecord, BsbZoneData>((src, dest) => m_impl.Map(src, dest));

            //BsbHoliday
            _Register<BsbHoliday, BsbHolidayRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<BsbHolidayRecord, BsbHoliday>((src, dest) => m_impl.Map(src, dest));

            //VmcSynoptic
            _Register<VmcSynoptic, VmcSynopticRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<VmcSynopticRecord, VmcSynoptic>((src, dest) => m_impl.Map(src, dest));

            //Geofence
            _Register<Geofence, GeofenceRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<GeofenceRecord, Geofence>((src, dest) => m_impl.Map(src, dest));

            //MenuItemInfo
            _Register<MenuItemInfo, MenuItemInfoRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<MenuItemInfoRecord, MenuItemInfo>((src, dest) => m_impl.Map(src, dest));

            //DataItem
            _Register<DataItem, DataItemRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<DataItemRecord, DataItem>((src, dest) => m_impl.Map(src, dest));

            //PlantFeatures
            _Register<PlantFeatures, PlantFeaturesRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<PlantFeaturesRecord, PlantFeatures>((src, dest) => m_impl.Map(src, dest));

            //ConsumptionSettings
            _Register<ConsumptionSettings, ConsumptionSettingsRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<ConsumptionSettingsRecord, ConsumptionSettings>((src, dest) => m_impl.Map(src, dest));

            //RemoteControl
            _Register<RemoteControl, RemoteControlRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<RemoteControlRecord, RemoteControl>((src, dest) => m_impl.Map(src, dest));

            //PlantPreference
            _Register<PlantPreference, PlantPreferenceRecord>((src, dest) => m_impl.Map(src, dest));
            _Register<PlantPreferenceRecord, PlantPreference>((src, dest) => m_impl.Map(src, dest));
        }

        /// <summary>
        /// Registers the specified mapper function
        /// </summary>
        private void _Register<TSource, TDest>(Func<TSource, TDest, TDest> mapperFunc)
        {
            // The only caller is the constructor, which always passes a lambda.
            Check.That<PreCondition>().WithId("180316175841").IsNotNull(mapperFunc);//precondition

            { //Make sure not already registered
                // If a pair is already present, Dictionary.Add throws ArgumentException. A
                // duplicate registration therefore fails the constructor instead of replacing the
                // first delegate.
                var key = new Tuple<Type, Type>(typeof(TSource), typeof(TDest));
                // Wraps the typed function in an untyped one. The casts hold because Map reaches
                // this delegate only through the same type pair that was used as its key.
                m_dict.Add(key, (src, dest) => mapperFunc((TSource) src, (TDest) dest));
            }
        }

        /////////////////////////////////////////////////////////////////////////////////////
        //ISQLiteObjMapper
        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
        {
            //Preconditions
            Check.That<PreCondition>().WithId("710201001215").IsNotNull(source);
            // Both arguments are forwarded unchanged to the registered delegate.
            Check.That<PreCondition>().WithId("710201001216").IsNotNull(destination);

            // Built from the type arguments at the call site. For example, Map<Plant, PlantRecord>
            // finds the Plant-to-PlantRecord entry. A call whose TSource is inferred as object
            // finds nothing, even when the object at runtime is a Plant.
            var key = new Tuple<Type, Type>(typeof(TSource), typeof(TDestination));
            // For a pair that was never registered, the factory supplies null instead of an
            // exception from the lookup.
            Func<Object, Object, Object> funcXX = m_dict.GetValueOrDefault(key, () => null);
            // A null here means the type pair was not among those added in the constructor.
            Check.That<Assertion>().WithId("180319094115").IsNotNull(funcXX);//assertion
            // The delegate returns the impl overload's result typed as object. The cast back to
            // TDestination matches because every registered function returns TDest.
            return (TDestination) funcXX(source, destination);
        }
    }
}
