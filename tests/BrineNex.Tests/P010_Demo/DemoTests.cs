/*
 * Starts demo mode once for the class and checks what it writes into the app's database. The
 * static constructor starts the demo on a shared AppState and a services dictionary. Each test
 * wraps itself in TestServices.Use and reads results back through Db. The tests cover the three
 * demo plants loaded through the core services, a set point written and read back, and report
 * sequences that come only from the filler matching each plant's kind.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using Xunit;

namespace BrineNex.Tests.P010_Demo
{
    /// <summary>
    /// Demo mode as the app joins it: the demo environment, the bootstrapper and its sequence
    /// fillers write the demo plants into the app's database (a temp file), and the core services
    /// read them through the demo proxies.
    /// </summary>
    [Collection("SqlDatabase")]
    public class DemoTests : IDisposable
    {
        private static readonly AppState ms_appState = new AppState();
        private static readonly AuthToken ms_token = new AuthToken("demo-token", "demo");
        private static readonly ConcurrentDictionary<Type, object> ms_services = new TestDoubles("p010").DemoServices(ms_appState);

        /// <summary>
        /// Runs once for the class, so every test sees the same demo plants and database.
        /// </summary>
        static DemoTests() => TestDoubles.StartDemo(ms_services, ms_appState);

        public DemoTests() => TestServices.Use(ms_services);

        public void Dispose() => TestServices.Use(ms_services, first: false);

        private static IDatabase Db => (IDatabase)ms_services[typeof(IDatabase)];

        [Fact]
        public async Task DemoPlantsZonesAndDataAreLoadedByTheCoreServices()
        {
            // The demo gateways come back sorted, so the order in which they are stored does not
            // matter.
            Assert.True(ms_appState.DemoMode);
            var plants = await new PlantService().MyPlants(ms_token, null, CancellationToken.None);
            Assert.True(plants.Success);
            Assert.Equal(new[] { "GALEVO", "HEATING_PUMP", "HYBRID" }, plants.Result.Select(p => p.GatewayId).OrderBy(x => x));

            var zones = new ZoneService();
            foreach (var zoneNumber in new[] { 1, 2, 3 })
                Assert.True((await zones.GetData(ms_token, "HYBRID", zoneNumber, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var zone = Db.ZoneData.Get("HYBRID", 2);
            Assert.Equal(20, zone.ComfortTemp.Value);
            Assert.Equal(eZoneMode.Manual, zone.Mode.Value);
            Assert.Contains(Db.TimeProgs.All(), t => t.GatewayId == "HYBRID");
            Assert.NotNull(Db.PlantData.Get("HYBRID"));
        }

        [Fact]
        public async Task SetPointWrittenToADemoZoneIsReadBackChanged()
        {
            ms_appState.AuthToken = ms_token;
            ms_appState.CurrentGatewayId = "GALEVO";
            // A snapshot for zone 3 of GALEVO. The operation is put on the shared queue and then
            // run directly by a new runner.
            var operation = new SetChTemperatureAsyncOperation(ms_appState.TakeSnapshot(3), 23.5m, null);
            ((IAsyncOperationQueue)ms_services[typeof(IAsyncOperationQueue)]).Enqueue(operation);
            await new AsyncOperationRunner().RunAsync(operation);
            Assert.True(operation.Result.Success);

            Assert.True((await new ZoneService().GetData(ms_token, "GALEVO", 3, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            Assert.Equal(23.5, Db.ZoneData.Get("GALEVO", 3).ComfortTemp.Value);
            // Zone 2 keeps its 20, so the write reached zone 3 only.
            Assert.Equal(20, Db.ZoneData.Get("GALEVO", 2).ComfortTemp.Value);
        }

        [Theory]
        [InlineData("GALEVO", typeof(BoilerSequencesFiller))]
        [InlineData("HEATING_PUMP", typeof(HpSequencesFiller))]
        [InlineData("HYBRID", typeof(HybridSequencesFiller))]
        public void ReportsOfADemoPlantComeFromTheFillerForItsKind(string gatewayId, Type fillerType)
        {
            var features = Db.PlantFeatures.Get(gatewayId);
            var fillers = (IEnumerable<SequencesFillerBase>)ms_services[typeof(IEnumerable<SequencesFillerBase>)];
            // Each filler for another kind must return no sequences for this plant's features.
            foreach (var other in fillers.Where(f => f.GetType() != fillerType))
                Assert.Empty(other.CreateSequences(features, 1));

            var expected = fillers.Single(f => f.GetType() == fillerType).CreateSequences(features, 1).Select(s => (s.Kind, s.Period)).Distinct().OrderBy(x => x);
            // The stored sequences must match the right filler's distinct kind and period pairs,
            // sorted on both sides.
            Assert.Equal(expected, Db.Sequences.Where(gatewayId).Select(s => (s.Kind, s.Period)).OrderBy(x => x));
        }

        [Fact]
        public void TheDemoMonthOfSolarProductionRunsUpToTodayAsTheMonthOfConsumptionDoes()
        {
            var filler = ((IEnumerable<SequencesFillerBase>)ms_services[typeof(IEnumerable<SequencesFillerBase>)]).OfType<BoilerSequencesFiller>().Single();
            var month = filler.CreateSequences(Db.PlantFeatures.Get("GALEVO"), 1).Where(s => s.Period == eSequencePeriod.Last30Days).ToDictionary(s => s.Kind);

            // The first date plus the number of values equals today. For example, 30 values from
            // 30 days ago end with yesterday, for both heating and solar.
            Assert.Equal(DateTime.Today, month[eSequenceKind.Ch].FirstXValue.AddDays(month[eSequenceKind.Ch].YValues.Count));
            Assert.Equal(DateTime.Today, month[eSequenceKind.Solar].FirstXValue.AddDays(month[eSequenceKind.Solar].YValues.Count));
        }
    }
}
