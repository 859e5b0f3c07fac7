/*
 * Exercises the app's SqlDatabase on a temp file created per test instance through shared doubles.
 * Rows are written through m_db's repositories. They are then read back through a second
 * SqlDatabase, the cache, the transaction and the batch-change events. Fixed GW1 data comes from
 * _Plant and _Zone. The one test that needs the dependency resolver registers m_db for its
 * duration only. Dispose deletes the file after each test.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Repositories.SQLiteDb;
using Xunit;

namespace BrineNex.Tests.P011_Repositories
{
    /// <summary>
    /// The app's database (SqlDatabase) on a temp file, its repositories behind the cache, joined
    /// through the dependency resolver as the app joins them.
    /// </summary>
    [Collection("SqlDatabase")]
    public class DatabaseTests : IDisposable
    {
        private static readonly TestDoubles ms_doubles = new TestDoubles("p011");
        private static readonly ConcurrentDictionary<Type, object> ms_services = ms_doubles.SqlServices();
        /// <summary>
        /// A new database file for each test instance. Dispose deletes it.
        /// </summary>
        private readonly SqlDatabase m_db = ms_doubles.NewDatabase(ms_services);

        public void Dispose() => ms_doubles.DeleteDatabase(m_db);

        /// <summary>
        /// The name can be changed so that a second save of the same GW1 plant can be told apart.
        /// </summary>
        private static Plant _Plant(string name = "Home") => new Plant
        {
            GatewayId = "GW1", GatewaySerial = "F0AD4E001122", Name = name, SystemType = eGwSystemType.Galevo, LinkType = eGwLinkType.WiFi, UtcOffset = 60,
            Location = new Location { CountryCode = "IT", CityName = "Milano", Latitude = 45.46, Longitude = 9.19, Radius = 200 }
        };

        /// <summary>
        /// VirtualInfo is set even on non-virtual zones, and the zone-table test shows that it is
        /// dropped for those rows.
        /// </summary>
        private static Zone _Zone(int number, bool isVirtual) => new Zone
        {
            GatewayId = "GW1", ZoneNumber = number, Name = "Zone " + number, IsVirtual = isVirtual,
            VirtualInfo = new VirtualZoneInfo { HeatRequestMode = eVirtHeatRequestMode.ForcingHeatDemand }
        };

        [Fact]
        public void PlantItsDataAndZonesAreReadBackFromTheFile()
        {
            m_db.Plants.AddOrUpdate(_Plant());
            m_db.PlantFeatures.AddOrUpdate(new PlantFeatures { GatewayId = "GW1", HasBoiler = true });
            m_db.Zones.AddOrUpdate(_Zone(1, false));
            m_db.Zones.AddOrUpdate(_Zone(2, false));
            m_db.PlantData.AddOrUpdate(new PlantData
            {
                GatewayId = "GW1", OutsideTemp = 7.5, AutomaticThermoregulation = true,
                PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Winter, ePlantMode.Winter, ePlantMode.Summer),
                DhwComfortTemp = new NumericVariable(35, 60, 48, 1)
            });
            m_db.ZoneData.AddOrUpdate(new ZoneData
            {
                GatewayId = "GW1", ZoneNumber = 1, RoomTemp = 20.5, DesiredRoomTemp = 21,
                Mode = new OptionVariable<eZoneMode>(eZoneMode.TimeProg, eZoneMode.Off, eZoneMode.TimeProg),
                ComfortTemp = new NumericVariable(10, 30, 21, 0.5)
            });

            var plan = new WeeklyPlan(new[] { 1, 2 }, 2);
            // One Monday slice from 06:00 to 22:00. The whole plan must compare equal after the
            // round trip.
            plan[DayOfWeek.Monday].Add(new DaySlice(TimeSpan.FromHours(6), TimeSpan.FromHours(22), 1));
            m_db.TimeProgs.AddOrUpdate(new TimeProg { GatewayId = "GW1", ProgId = eProgId.ChZn1, WeeklyPlan = plan });
            var fault = new DateTime(2024, 2, 3, 4, 5, 6, DateTimeKind.Utc);
            m_db.BlockingErrors.AddOrUpdate(new BlockingError { GatewayId = "GW1", UtcTimestamp = fault, FaultCode = "E01", Priority = 1 });

            // A second SqlDatabase instance, so the values come back through it rather than
            // through m_db's objects.
            using (var db = new SqlDatabase())
            {
                Assert.Equal(plan, db.TimeProgs.Get("GW1", eProgId.ChZn1).WeeklyPlan);
                var error = db.BlockingErrors.Where("GW1").Single();
                Assert.Equal("E01", error.FaultCode);
                Assert.Equal(fault, error.UtcTimestamp);
                var plant = db.Plants.Get("GW1");
                Assert.Equal("Home", plant.Name);
                Assert.Equal("Milano", plant.Location.CityName);
                Assert.Equal(new[] { "Zone 1", "Zone 2" }, db.Zones.Where("GW1").OrderBy(z => z.ZoneNumber).Select(z => z.Name));
                var plantData = db.PlantData.Get("GW1");
                Assert.Equal(7.5, plantData.OutsideTemp);
                Assert.Equal(ePlantMode.Winter, plantData.PlantMode.Value);
                Assert.Equal(48, plantData.DhwComfortTemp.Value);
                var zoneData = db.ZoneData.Get("GW1", 1);
                Assert.Equal(eZoneMode.TimeProg, zoneData.Mode.Value);
                Assert.Equal(new[] { eZoneMode.Off, eZoneMode.TimeProg }, zoneData.Mode.AllowedOptions);
                Assert.Equal(20.5, zoneData.RoomTemp);
                Assert.Equal(21, zoneData.ComfortTemp.Value);
                // Zone 2 has a Zone row but no ZoneData row, so TryGet gives null.
                Assert.Null(db.ZoneData.TryGet("GW1", 2));
            }
        }

        [Fact]
        public void CacheHandsOutCopiesAndForgetsWhatIsSavedAgain()
        {
            m_db.Plants.AddOrUpdate(_Plant());
            // Two Gets of the same plant return different objects.
            Assert.NotSame(m_db.Plants.Get("GW1"), m_db.Plants.Get("GW1"));

            // Saving again replaces what Get returns.
            m_db.Plants.AddOrUpdate(_Plant("Cottage"));
            Assert.Equal("Cottage", m_db.Plants.Get("GW1").Name);
        }

        [Fact]
        public void BsbZoneRoomTemperatureErrorIsReadBackThroughTheCache()
        {
            m_db.BsbZoneData.AddOrUpdate(new BsbZoneData
            {
                GatewayId = "GW1", ZoneNumber = 1, RoomTempError = true,
                Mode = new OptionVariable<eBsbZoneMode>(eBsbZoneMode.Auto, eBsbZoneMode.Auto),
                ChComfortTemp = new NumericVariable(10, 30, 21, 0.5), ChReducedTemp = new NumericVariable(10, 30, 17, 0.5),
                CoolComfortTemp = new NumericVariable(10, 30, 24, 0.5), CoolReducedTemp = new NumericVariable(10, 30, 26, 0.5)
            });

            Assert.True(m_db.BsbZoneData.Get("GW1", 1).RoomTempError);
        }

        [Fact]
        public void CacheKeepsTheStoredPlantWhenACopyFromAMissIsEditedUnsaved()
        {
            m_db.Plants.AddOrUpdate(_Plant());
            // Editing a returned object without saving it leaves the stored plant unchanged.
            m_db.Plants.Get("GW1").Name = "Cottage";

            Assert.Equal("Home", m_db.Plants.Get("GW1").Name);
        }

        [Fact]
        public void RemovedPlantTakesItsFeaturesAlong_SoTheSameGatewayAddedAgainGetsDefaults()
        {
            m_db.Plants.AddOrUpdate(_Plant());
            m_db.PlantFeatures.AddOrUpdate(new PlantFeatures { GatewayId = "GW1", HasBoiler = true });
            // Removing the plant also removes its features, so after it is added again
            // GetOrDefault gives defaults with HasBoiler false.
            m_db.Plants.Remove(m_db.Plants.Get("GW1"));
            m_db.Plants.AddOrUpdate(_Plant());

            Assert.False(m_db.PlantFeatures.GetOrDefault("GW1").HasBoiler);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ZoneTableKeepsVirtualInfoOnlyForVirtualRows(bool isVirtual)
        {
            m_db.Zones.AddOrUpdate(_Zone(3, isVirtual));

            var zone = m_db.Zones.Get("GW1", 3);
            Assert.Equal(isVirtual, zone.IsVirtual);
            Assert.Equal(isVirtual, zone.VirtualInfo != null);
            if (isVirtual)
                Assert.Equal(eVirtHeatRequestMode.ForcingHeatDemand, zone.VirtualInfo.HeatRequestMode);
        }

        [Theory]
        [InlineData(ePlantMode.Winter, eDataItemId.VirtTempOffsetHeat)]
        [InlineData(ePlantMode.Cooling, eDataItemId.VirtTempOffsetCool)]
        public void AVirtualZoneOnOutdoorTemperatureOnlyIsTurnedByTheOffsetKnob(ePlantMode mode, eDataItemId knob)
        {
            // VirtualZonesHelper resolves the database through the services, so m_db is registered
            // here and removed in finally.
            ms_services[typeof(IDatabase)] = m_db;
            try
            {
                m_db.Plants.AddOrUpdate(_Plant());
                m_db.Zones.AddOrUpdate(new Zone { GatewayId = "GW1", ZoneNumber = 1, Name = "Zone 1", IsVirtual = true,
                    VirtualInfo = new VirtualZoneInfo { ThermoregModeHeat = eVirtThermoregModeHeat.OutdoorTempOnly, ThermoregModeCool = eVirtThermoregModeCool.OutdoorTempOnly } });
                // Plant-wide items use zone 0, and the zone mode uses zone 1.
                m_db.DataItems.AddOrUpdate(DataItem.CreateEnum("GW1", 0, eDataItemId.PlantMode, mode));
                m_db.DataItems.AddOrUpdate(DataItem.CreateBoolean("GW1", 0, eDataItemId.AutomaticThermoregulation, true));
                m_db.DataItems.AddOrUpdate(DataItem.CreateEnum("GW1", 1, eDataItemId.ZoneMode, eZoneMode.Manual));

                Assert.Equal(knob, new VirtualZonesHelper().KnobDataItem("GW1", 1));
            }
            finally
            {
                ms_services.TryRemove(typeof(IDatabase), out _);
            }
        }

        [Fact]
        public void TransactionThatFailsLeavesNothingBehind()
        {
            var added = 0;
            m_db.EntityAdded += (s, e) => added++;

            // The transaction is disposed without Commit while the exception leaves the block.
            // Neither row remains, and EntityAdded was never raised.
            Assert.Throws<TimeoutException>((Action)(() =>
            {
                using (m_db.BeginTransaction())
                {
                    m_db.Plants.AddOrUpdate(_Plant());
                    m_db.Zones.AddOrUpdate(_Zone(1, false));
                    throw new TimeoutException();
                }
            }));
            Assert.Null(m_db.Plants.TryGet("GW1"));
            Assert.Empty(m_db.Zones.Where("GW1"));
            Assert.Equal(0, added);

            using (var transaction = m_db.BeginTransaction())
            {
                m_db.Plants.AddOrUpdate(_Plant());
                // Only a committed transaction keeps the plant, and EntityAdded is raised once.
                transaction.Commit();
            }
            Assert.NotNull(m_db.Plants.TryGet("GW1"));
            Assert.Equal(1, added);
        }

        [Fact]
        public void ActionHistoryRaisesChangedOnceForTheChangesOfABatch()
        {
            var changed = 0;
            m_db.ActionHistory.Changed += (s, e) => changed++;

            // Changed is held back until the batch is disposed and then fires once for both
            // additions.
            using (m_db.ActionHistory.BeginChanging())
            {
                m_db.ActionHistory.AddOrUpdate(new ActionHistoryItem { GatewayId = "GW1", ZoneNumber = 1, UtcTimestamp = new DateTime(2024, 1, 1), ActionKind = eActionKind.Holiday });
                m_db.ActionHistory.AddOrUpdate(new ActionHistoryItem { GatewayId = "GW1", ZoneNumber = 1, UtcTimestamp = new DateTime(2024, 1, 2), ActionKind = eActionKind.EcoMode });
                Assert.Equal(0, changed);
            }
            Assert.Equal(1, changed);
            // The Jan 2 EcoMode entry comes first, so the later timestamp is listed first.
            Assert.Equal(eActionKind.EcoMode, m_db.ActionHistory.Where("GW1", 1).First().ActionKind);
        }
    }
}
