/*
 * Declares the home screen's observable state and commands and implements the load entry point.
 * Each ObservableProperty is created once with the instance, so views can bind to a stable object
 * and receive changes through its Value. The command properties start empty and must be assigned
 * from outside before use. Load queues a home-data reload on the shared OperationQueue, waits for
 * it, then clears the busy flags.
 */
using BrineNex.Common.Communications;
using BrineNex.Common.TimeProg;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Demo;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using SQLite.Repos;
using System;
using UtilsLite;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase,
        IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        /// <summary>
        /// Every observable below has a private setter, so only this class can replace the holder
        /// object; outside code changes state only through each holder's Value.
        /// </summary>
        public ObservableProperty<UserMessage> UserMessage { get; private set; } = new ObservableProperty<UserMessage>();
        public ObservableProperty<KnobHandlerState> HomeKnobHandlerState { get; private set; } = new ObservableProperty<KnobHandlerState>();

        public ObservableProperty<bool> IsLoading { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsOn { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsSummer { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsHoliday { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsZoneManual { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsZoneProgram { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsZoneProgramSmart { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsZoneOff { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsZoneDeroga { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<decimal> MeasuredTemp { get; private set; } = new ObservableProperty<decimal>();

        public ObservableProperty<decimal> DesiredTemp { get; private set; } = new ObservableProperty<decimal>();

        /// <summary>
        /// The allowed temperature bounds are kept in a single Range&lt;decimal&gt; holder, so both
        /// ends change in one update rather than through two separate notifications.
        /// </summary>
        public ObservableProperty<Range<decimal>> RangeTemp { get; private set; } = new ObservableProperty<Range<decimal>>();

        public ObservableProperty<decimal> StepTemp { get; private set; } = new ObservableProperty<decimal>();

        public ObservableProperty<bool> KnobEnabled { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> KnobHandlerEnabled { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<decimal> KnobPercentage { get; private set; } = new ObservableProperty<decimal>();

        public ObservableProperty<decimal> KnobValue { get; private set; } = new ObservableProperty<decimal>();
        public ObservableProperty<string> UnitLabel { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<eOperMode> OperativeMode { get; private set; } = new ObservableProperty<eOperMode>();
        public ObservableProperty<bool> ShowZoneModeButtons { get; private set; } = new ObservableProperty<bool>();
        /// <summary>
        /// The text and DateTime? forms of the override end are separate holders; nothing in this
        /// file keeps them in step, so any code that sets one must also set the other.
        /// </summary>
        public ObservableProperty<string> ZoneDerogaUntilAsText { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<DateTime?> ZoneDerogaUntil { get; private set; } = new ObservableProperty<DateTime?>();
        public ObservableProperty<decimal> ZoneDerogaTemperature { get; private set; } = new ObservableProperty<decimal>();
        public ObservableProperty<string> HolidayUntil { get; private set; } = new ObservableProperty<string>();

        public ObservableProperty<bool> IsZoneOffComputed { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<eNotificationType> NotificationType { get; private set; } = new ObservableProperty<eNotificationType>();

        public ObservableProperty<double?> OutsideTemperature { get; private set; } = new ObservableProperty<double?>();
        public ObservableProperty<eWeather> Weather { get; private set; } = new ObservableProperty<eWeather>();
        public ObservableProperty<bool> IsOutsideTemperatureVisible { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> IsWeatherVisible { get; private set; } = new ObservableProperty<bool>();

        /// <summary>
        /// HolidayUntilAsDate is a separate DateTime? holder from the string HolidayUntil above;
        /// the two are not linked here.
        /// </summary>
        public ObservableProperty<DateTime?> HolidayUntilAsDate { get; private set; } = new ObservableProperty<DateTime?>();
        public ObservableProperty<eMeasurementSystem> MeasurementSystem { get; private set; } = new ObservableProperty<eMeasurementSystem>();
        public ObservableProperty<eProgramIconType> ProgramIconType { get; private set; } = new ObservableProperty<eProgramIconType>();
        public ObservableProperty<bool> HeatRequest { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<DateTime?> CurrentTimeProgSliceUntil { get; private set; } = new ObservableProperty<DateTime?>();

        public ObservableProperty<decimal> CurrentTimeProgSliceTemperature { get; private set; } = new ObservableProperty<decimal>();
        public ObservableProperty<bool> IsFirstOfMonthReport { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<string> MonthReport { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<bool> IsEco { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<Deroga> ProposedZoneDeroga { get; private set; } = new ObservableProperty<Deroga>();
        public ObservableProperty<BusError> NotBlockingError { get; private set; } = new ObservableProperty<BusError>();

        public ObservableProperty<bool> CanShowEcoIcon { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<TimeSpan> RemoteControlRemainingTime { get; private set; } = new ObservableProperty<TimeSpan>();

        public ObservableProperty<bool> RemoteControlActiveVisible { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> RemoteControlPending { get; private set; } = new ObservableProperty<bool>();
        /// <summary>
        /// FireplaceUntil and IsZoneFireplace use ObservablePropertyEx rather than
        /// ObservableProperty, so code written for the other properties may not apply to these two
        /// unchanged.
        /// </summary>
        public ObservablePropertyEx<DateTime?> FireplaceUntil { get; private set; } = new ObservablePropertyEx<DateTime?>();
        public ObservablePropertyEx<bool> IsZoneFireplace { get; private set; } = new ObservablePropertyEx<bool>();

        public ObservableProperty<bool> AnyBlockingError { get; private set; } = new ObservableProperty<bool>();
        public ObservableProperty<bool> ZoneOffOrAnyBlockingError { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> StepButtonsVisible { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<string> RangeTempLabelComputed { get; private set; } = new ObservableProperty<string>();
        public ObservableProperty<string> UnitLabelComputed { get; private set; } = new ObservableProperty<string>();

        public ObservableProperty<bool> BmsActive { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> HasBoiler { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> HybridSys { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> CascadeSys { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> HpSys { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> HpCascadeSys { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> IsFlameOn { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> IsHeatingPumpOn { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<ePlantMode> PlantMode { get; private set; } = new ObservableProperty<ePlantMode>();

        public ObservableProperty<FanFlameIconEnum> FanFlameIcon { get; private set; } = new ObservableProperty<FanFlameIconEnum>();

        public ObservableProperty<bool> PreHeatingSupported { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> PreHeatingEnabled { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> PreHeatingRunning { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<DateTime> NextComfortTime { get; private set; } = new ObservableProperty<DateTime>();

        public ObservableProperty<bool> PreHeatingNotification { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> HasLowPressurePrediction { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> ShowVirtZoneBottomSheetNotification { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<bool> DhwProgSupported { get; private set; } = new ObservableProperty<bool>();

        public ObservableProperty<Zone> FirstZone { get; private set; } = new ObservableProperty<Zone>();

        /// <summary>
        /// Commands have public setters and no initializer, so each stays null until outside code
        /// assigns it; Load reads Reload.Running, so Reload must be assigned before Load is first
        /// called.
        /// </summary>
        public IMvvmCommand<double> SetTempByPercentage { get; set; }
        public IMvvmCommand SetZoneProgram { get; set; }
        public IMvvmCommand SetZoneManual { get; set; }
        public IMvvmCommand SetZoneOff { get; set; }
        public IMvvmCommand<int> ChangeZone { get; set; }
        public IMvvmCommand<eOperMode> SetOperativeMode { get; set; }
        public IMvvmCommand<DateTime> SetHoliday { get; set; }
        public IMvvmCommand DeleteDeroga { get; set; }
        public IMvvmCommand DeleteHoliday { get; set; }
        public IMvvmCommand<TimeSpan> SetDeroga { get; set; }

        public IMvvmCommand<TimeSpan> SetFireplace { get; set; }
        public IMvvmCommand DeleteFireplace { get; set; }
        public IMvvmCommand Reload { get; set; }
        public IMvvmCommand NextStep { get; set; }
        public IMvvmCommand PrevStep { get; set; }

        public ObservableProperty<bool> ZigbeeActive { get; private set; } = new ObservableProperty<bool>();

        /// <summary>
        /// Explicit interface implementation, so Load can only be called through an
        /// ILoadableViewModel reference; being async void, the caller gets nothing to await and
        /// returns at the first await.
        /// </summary>
        async void ILoadableViewModel.Load()
        {
            // Captures the loading state once so the guard, the Running flag and the operation all
            // see the same value even if IsLoading changes during the run.
            bool __notLoading = !IsLoading;
            // A manual refresh is skipped while another reload is still running, which prevents
            // two overlapping reloads. During initial loading (IsLoading true) this guard is
            // bypassed, so that load always proceeds.
            if (__notLoading && Reload.Running)
                return;
            // Marks the reload as running only when this is not the initial load. For example,
            // with IsLoading false, Running becomes true. With IsLoading true, Running is set
            // false, so only the loading state is shown as busy.
            Reload.Running.Value = !IsLoading;
            // The operation receives a snapshot of AppState for the current zone number, taken
            // now, and the same not-loading flag that decided the Running state above.
            ReloadHomeDataAsyncOperation __async = new ReloadHomeDataAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), __notLoading);
            // Enqueuing rather than running directly places this reload in order with the other
            // operations sharing OperationQueue.@_.
            OperationQueue.@_.Enqueue(__async);
            // Execution pauses here until the queued operation finishes, so the flag resets below
            // only happen after the reload is done.
            await this._Await(__async);
            // Both flags are cleared unconditionally, so whichever one was raised before the
            // reload (Running for a refresh, IsLoading for the first load) is lowered when it
            // ends.
            Reload.Running.Value = false;
            IsLoading.Value = false;
        }
    }
}
