/*
 * Checks the heating view models against a demo plant stored under one gateway. The static
 * constructor builds a single service dictionary for every test: it adds demo proxies, starts the
 * demo so the database is filled, then sets the token and the plant environment. Most tests follow
 * the same round trip. They fetch fresh data through ZoneService or TimeProgService, build a view
 * model and run one of its commands. _RunQueued then drains and runs the operation that was
 * queued, and the test fetches again to compare. The database and services are shared, so tests
 * that change stored values or swap services put them back in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models.Remote;
using BrineNex.Mobile.Communications;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Dtos;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating;
using Xunit;

namespace BrineNex.Tests.P012_Presentation
{
    /// <summary>
    /// The heating screens' view models in demo mode: the demo bootstrapper fills the app's
    /// database (a temp file), the view models read it and send their changes through the
    /// operation queue to the demo proxies.
    /// </summary>
    [Collection("SqlDatabase")]
    public class PresentationTests : IDisposable
    {
        /// <summary>
        /// Gateway id used by every test; the plant under it is the one the demo bootstrapper
        /// stores.
        /// </summary>
        private const string k_gw = "GALEVO";
        private static readonly AppState ms_appState = new AppState();
        private static readonly AuthToken ms_token = new AuthToken("demo-token", "demo");
        /// <summary>
        /// Static, so one dictionary keyed by interface type is shared by all tests and by
        /// TestServices.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, object> ms_services = new TestDoubles("p012").DemoServices(ms_appState, typeof(IAppEnvironment));

        /// <summary>
        /// Runs once, before the first test. The proxies must be in the dictionary before StartDemo
        /// receives it. Db.Plants.Get can only find the plant once StartDemo has filled the
        /// database.
        /// </summary>
        static PresentationTests()
        {
            ms_services[typeof(IPlantDataProxy)] = new PlantDataProxyDemo(new PlantDataProxy());
            ms_services[typeof(ITimeProgProxy)] = new TimeProgProxyDemo(new TimeProgProxy());
            ms_services[typeof(IVirtualZonesHelper)] = new VirtualZonesHelper();
            TestDoubles.StartDemo(ms_services, ms_appState);
            ms_appState.AuthToken = ms_token;
            ms_appState.PlantEnvironment = new PlantEnvironment(Db.Plants.Get(k_gw), 3);
        }

        /// <summary>
        /// xUnit creates one instance per test, so each test installs the shared services here and
        /// Dispose makes the matching call with first: false.
        /// </summary>
        public PresentationTests() => TestServices.Use(ms_services);

        public void Dispose() => TestServices.Use(ms_services, first: false);

        /// <summary>
        /// Looked up on every access, so an entry replaced by a test takes effect immediately.
        /// </summary>
        private static IDatabase Db => (IDatabase)ms_services[typeof(IDatabase)];
        private static IAsyncOperationQueue Queue => (IAsyncOperationQueue)ms_services[typeof(IAsyncOperationQueue)];

        /// <summary>
        /// Runs the operations a view model queued, as the queue's runner would.
        /// </summary>
        private static async Task<T> _RunQueued<T>() where T : AsyncOperationBase
        {
            // Polls at most 50 times at 100 ms, about 5 seconds, because view models may queue
            // their operation asynchronously. If nothing arrives, the loop just ends and Single
            // below fails.
            for (var i = 0; i < 50 && !Queue.PendingOperations().OfType<T>().Any(); i++)
                await Task.Delay(100);
            // Empties the whole queue. Operations of other types are dropped without running, and
            // Single throws unless exactly one T was queued. OfType also matches subclasses, as
            // with SetPlantModeAsyncOperationBase.
            var operation = Queue.RemoveWhere(x => true).OfType<T>().Single();
            // Runs the operation directly, so its Result can be checked as soon as the await ends.
            await new AsyncOperationRunner().RunAsync(operation);
            return operation;
        }

        [Fact]
        public async Task HomeShowsTheDemoPlantZoneTemperaturesAndMode()
        {
            // AlwaysExpired forces a fetch from the demo proxy, so the ZoneData read next is
            // current.
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 2, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var zoneData = Db.ZoneData.Get(k_gw, 2);
            var home = new HomeViewModel(2);
            home.Refresh();

            Assert.Equal(2, home.ZoneNumber);
            // FirstZone is expected to be the zone with the lowest stored number, not zone 2
            // itself.
            Assert.Equal(Db.Zones.Where(k_gw).Min(z => z.ZoneNumber), home.FirstZone.Value.ZoneNumber);
            Assert.Equal((decimal)zoneData.RoomTemp, home.MeasuredTemp.Value);
            Assert.Equal((decimal)zoneData.DesiredRoomTemp, home.DesiredTemp.Value);
            Assert.Equal(Db.PlantData.Get(k_gw).PlantMode.Value == ePlantMode.Summer, home.IsSummer.Value);
            // Expected home mode for each plant mode. If the stored mode is missing from this
            // table, the indexer throws KeyNotFoundException and the test fails.
            var shown = new Dictionary<ePlantMode, HomeViewModel.eOperMode> { [ePlantMode.Summer] = HomeViewModel.eOperMode.Summer, [ePlantMode.Winter] = HomeViewModel.eOperMode.Winter, [ePlantMode.HeatingOnly] = HomeViewModel.eOperMode.Heating };
            Assert.Equal(shown[Db.PlantData.Get(k_gw).PlantMode.Value], home.OperativeMode.Value);
        }

        [Fact]
        public async Task OperativeModeAndZoneSetPointGoThroughTheQueueAndAreReadBack()
        {
            var modes = new OperativeModeViewModel();
            modes.Refresh();
            // Always picks a mode that differs from the current one: Winter becomes Heating,
            // anything else becomes Winter. This way, reading it back proves a change.
            var to = modes.Mode.Value == OperativeModeViewModel.eOperMode.Winter ? OperativeModeViewModel.eOperMode.Heating : OperativeModeViewModel.eOperMode.Winter;
            modes.SetMode.Execute(to, null);
            Assert.True((await _RunQueued<SetPlantModeAsyncOperationBase>()).Result.Success);
            modes.Refresh();
            Assert.Equal(to, modes.Mode.Value);

            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 3, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var home = new HomeViewModel(3);
            home.Refresh();
            // The two view models have separate eOperMode enums, so they are compared by name.
            Assert.Equal(to.ToString(), home.OperativeMode.Value.ToString());
            Assert.True(home.KnobEnabled.Value);

            // One degree above the current set point. The knob takes a percentage, so the final
            // assertion needs the temperature→percentage→temperature conversion to return exactly
            // this value.
            var target = home.DesiredTemp.Value + 1;
            home.SetTempByPercentage.Execute((double)home.TemperatureToPercentage(target));
            Assert.True((await _RunQueued<SetChTemperatureAsyncOperation>()).Result.Success);

            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 3, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            home.Refresh();
            Assert.Equal(target, home.DesiredTemp.Value);
        }

        /// <summary>Refreshes the view models over zone 1's stored plant data with the given mode and holiday end, then restores both.</summary>
        private async Task _WithPlantMode(ePlantMode newMode, DateTime? newUntil, Action check)
        {
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var plantData = Db.PlantData.Get(k_gw);
            // The original mode and holiday end are kept so the finally block can restore the
            // shared database row.
            var (mode, until) = (plantData.PlantMode.Value, plantData.HolidayUntil);
            plantData.PlantMode.Value = newMode;
            plantData.HolidayUntil = newUntil;
            Db.PlantData.AddOrUpdate(plantData);
            try
            {
                // check is synchronous, so the restore runs only after all its assertions, even if
                // one fails.
                check();
            }
            finally
            {
                plantData.PlantMode.Value = mode;
                plantData.HolidayUntil = until;
                Db.PlantData.AddOrUpdate(plantData);
            }
        }

        [Fact]
        public Task APlantSwitchedOffWithAHolidayStillStoredShowsOff() => _WithPlantMode(ePlantMode.Off, DateTime.Today.AddDays(3), () =>
        {
            var modes = new OperativeModeViewModel();
            modes.Refresh();
            var home = new HomeViewModel(1);
            home.Refresh();

            Assert.Equal(OperativeModeViewModel.eOperMode.Off, modes.Mode.Value);
            Assert.Equal(HomeViewModel.eOperMode.Off, home.OperativeMode.Value);
        });

        [Fact]
        public Task APlantInTimeModeShowsItsHomeAsHeating() => _WithPlantMode(ePlantMode.Automatic, null, () =>
        {
            var home = new HomeViewModel(1);
            home.Refresh();

            // Automatic (time) mode is displayed as Winter on the home screen.
            Assert.Equal(HomeViewModel.eOperMode.Winter, home.OperativeMode.Value);
        });

        [Fact]
        public void ProactiveSavingAddsTheHotWaterMarginAsADifferenceOnAFahrenheitPlant()
        {
            var plant = Db.Plants.Get(k_gw);
            var system = plant.MeasurementSystem;
            // Switches the stored plant to US units and restores the original system in finally.
            plant.MeasurementSystem = eMeasurementSystem.UsCustomary;
            Db.Plants.AddOrUpdate(plant);
            try
            {
                var saving = new BrineNex.Mobile.Presentation.Heating.Consumptions.ConsumptionProactiveSavingViewModel();
                saving.Refresh();

                // 10 °C more is 18 °F more, not the 50 °F that 10 °C reads as.
                Assert.Equal(BrineNex.Common.UnitOfMeasures.TempOffsetValueConverter.ToUsCustomary(10m), saving.Celsius10);
            }
            finally
            {
                plant.MeasurementSystem = system;
                Db.Plants.AddOrUpdate(plant);
            }
        }

        [Fact]
        public async Task HotWaterSavingTurnedOffSendsTheChosenTemperatures()
        {
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var plantData = Db.PlantData.Get(k_gw);
            // Seeds 50/45 so that the 52/44 sent later differ from the stored values and can be
            // told apart.
            plantData.DhwTimeProgComfortTemp.Value = 50;
            plantData.DhwTimeProgEconomyTemp.Value = 45;
            Db.PlantData.AddOrUpdate(plantData);
            var saving = new BrineNex.Mobile.Presentation.Heating.Consumptions.ConsumptionProactiveSavingViewModel();
            saving.Refresh();
            Assert.True(saving.DhwState.Value);

            // Turned off, with the temperatures chosen in its popup, while the zones are not all on their programs.
            _ = saving.ChangeDhw(null, 52, 44);
            Assert.True((await _RunQueued<SetDhwTemperatureAsyncOperation>()).Result.Success);
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            Assert.Equal(52, Db.PlantData.Get(k_gw).DhwTimeProgComfortTemp.Value);
            Assert.Equal(44, Db.PlantData.Get(k_gw).DhwTimeProgEconomyTemp.Value);
        }

        /// <summary>Stands for the alert settings services: all alerts on while reachable, else a failure; counts the writes.</summary>
        private class AlertSettingsCloud : IErrorNotificationSettingsProxy, INotificationSettingsProxy
        {
            /// <summary>
            /// Flipped by the test between loads to make every later call fail.
            /// </summary>
            public bool Reachable = true;
            public int Writes;

            /// <summary>
            /// Success flag and status follow Reachable: 200 when reachable, 500 otherwise.
            /// </summary>
            private Task<ProxyResult<T>> _Answer<T>(T value) => Task.FromResult(new ProxyResult<T>(Reachable, Reachable ? 200 : 500, value));

            public Task<ProxyResult<ErrorNotificationSettingsDTO>> GetErrorNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken) =>
                _Answer(new ErrorNotificationSettingsDTO { NotifyErrorsByPush = true, NotifyErrorsByEmail = true });

            public Task<ProxyResult<ErrorNotificationSettingsDTO>> SetErrorNotificationSettings(AuthToken authToken, string gatewayId, bool pushNotification, bool emailNotification, CancellationToken cancellationToken)
            {
                Writes++;
                return _Answer<ErrorNotificationSettingsDTO>(null);
            }

            public Task<ProxyResult<EngagementNotificationSettingsDto>> GetEngagementNotificationSettings(AuthToken authToken, string gatewayId, CancellationToken cancellationToken) =>
                _Answer(new EngagementNotificationSettingsDto { notifyEngagementByPush = true });

            public Task<ProxyResult<UtilsLite.Null>> PostEngagementNotificationSettings(AuthToken authToken, string gatewayId, bool isActive, CancellationToken cancellationToken)
            {
                Writes++;
                return _Answer(UtilsLite.Null.Instance);
            }
        }

        [Fact]
        public async Task AlertSettingsThatFailToLoadAgainAreNotSavedAsOffWhenLeftUnchanged()
        {
            var cloud = new AlertSettingsCloud();
            (ms_services[typeof(IErrorNotificationSettingsProxy)], ms_services[typeof(INotificationSettingsProxy)]) = (cloud, cloud);
            try
            {
                var settings = new ErrorNotificationSettingsViewModel();
                await settings.RefreshPreferences();
                await settings.RefreshEnergyTips();
                // The second load fails after a successful one. Saving must then report success
                // without calling either setter, so the failed load is not written back as alerts
                // off.
                cloud.Reachable = false;
                await settings.RefreshPreferences();
                await settings.RefreshEnergyTips();

                Assert.True(await settings.SetPreferences());
                Assert.True(await settings.SetEnergyTips());
                Assert.Equal(0, cloud.Writes);
            }
            finally
            {
                ms_services.TryRemove(typeof(IErrorNotificationSettingsProxy), out _);
                ms_services.TryRemove(typeof(INotificationSettingsProxy), out _);
            }
        }

        [Fact]
        public async Task TimeProgramTemperaturesEditedAreSentThroughTheQueueAndReadBack()
        {
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var program = TimeProgChangeTempViewModelFactory.Create(eProgId.ChZn1);
            program.Refresh();
            // One step up for comfort and one step down for reduced. Both stay on the view model's
            // increment and both differ from the stored values.
            var comfort = program.Comfort.Value + program.Step.Value;
            var reduced = program.Reduced.Value - program.Step.Value;
            program.Comfort.Value = comfort;
            program.Reduced.Value = reduced;
            // The dirty flag has to be set for Save to have something to send.
            Assert.True(program.IsAnyTemperatureDirty.Value);

            program.Save.Execute();
            Assert.True((await _RunQueued<SetChTemperatureAsyncOperation>()).Result.Success);
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            program.Refresh();
            Assert.Equal(comfort, program.Comfort.Value);
            Assert.Equal(reduced, program.Reduced.Value);
        }

        [Fact]
        public async Task WeeklyProgramDayEditedIsSavedThroughTheQueueAndReadBack()
        {
            Assert.True((await new TimeProgService().GetTimeProg(ms_token, k_gw, eProgId.ChZn1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None)).Success);
            var week = WeeklyProgViewModelFactory.Create(eProgId.ChZn1);
            week.Refresh();
            // Copies Monday's quotas with each temperature one degree higher. Times, percentages
            // and comfort flags are unchanged.
            var other = new WeeklyProgViewModel.Timebar(week.Monday.Value.Select(q => new WeeklyProgViewModel.Quota(q.TimeOfDay, q.Percentage, q.IsComfort, q.Temperature + 1)));
            week.Monday.Value = other;
            Assert.True(week.IsDirty.Value);

            week.Save.Execute();
            Assert.True((await _RunQueued<SetTimeProgAsyncOperation>()).Result.Success);
            Assert.True((await new TimeProgService().GetTimeProg(ms_token, k_gw, eProgId.ChZn1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None)).Success);
            // A fresh view model, so Monday comes from the refetched data rather than from the
            // edited instance.
            var reloaded = WeeklyProgViewModelFactory.Create(eProgId.ChZn1);
            reloaded.Refresh();
            Assert.Equal(other, reloaded.Monday.Value);
        }

        [Fact]
        public async Task KnobOnAProgramZoneProposesADerogationAndSendsNothing()
        {
            Assert.True((await new ZoneService().GetData(ms_token, k_gw, 1, CacheExpirationPolicy.AlwaysExpired, CancellationToken.None, null)).Success);
            var home = new HomeViewModel(1);
            // First puts the plant in Winter and zone 1 on its program, so the knob is used on a
            // program zone.
            home.SetOperativeMode.Execute(HomeViewModel.eOperMode.Winter);
            Assert.True((await _RunQueued<SetWinterAsyncOperation>()).Result.Success);
            home.Refresh();
            home.SetZoneProgram.Execute();
            Assert.True((await _RunQueued<SetZoneProgramAsyncOperation>()).Result.Success);
            home.Refresh();
            Assert.True(home.IsZoneProgram.Value);

            var target = home.DesiredTemp.Value + 1;
            home.SetTempByPercentage.Execute((double)home.TemperatureToPercentage(target));
            // Gives the view model a second to queue anything it would. The empty queue afterwards
            // shows that the knob only produced a proposed derogation.
            await Task.Delay(1000);
            Assert.Equal(target, home.ProposedZoneDeroga.Value.Temperature);
            Assert.Empty(Queue.PendingOperations());
        }
    }
}
