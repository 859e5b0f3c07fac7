/*
 * Drives the home screen of one heating zone on a BSB plant by turning database records into
 * observable properties and turning user actions into queued operations. Refresh takes an AppState
 * snapshot for the current zone, reads plant data, zone data and plant features, and _Refresh
 * copies them into properties; computed properties then derive mode flags, knob enablement, the
 * notification banner and the fan/flame icon. Database change events are filtered to this gateway
 * and zone and passed through m_dbEventSuppressor, whose Survived event calls Refresh. A knob turn
 * rounds the temperature to the step, marks the knob dirty and notifies m_knobEventSuppressor,
 * whose Survived handler enqueues the comfort or reduced set-point operation. Tutorial mode stops
 * database listening and shows fixed values until it is exited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Core.Services.CachePolicies;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
{
    /// <summary>
    /// Also acts as the IPercToTempStrategyContext for its own percentage strategy, supplying the
    /// fixed range, zone number and the heating/cooling and Celsius flags that the strategy reads.
    /// </summary>
    public class BsbHomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        /// <summary>
        /// Picked by _NotificationType in a fixed priority order: ZoneOff first, then Holiday,
        /// Error, Auto, TurnOnAuto, and None last.
        /// </summary>
        public enum eNotificationType
        {
            None = 0,
            TurnOnAuto = 1,
            Auto = 2,
            Holiday = 3,
            Error = 4,
            ZoneOff = 5,
        }
        
        /// <summary>
        /// Set by _LoadDataIfExpired when the cached zone data has expired, and cleared when
        /// _Reload finishes; _Reload also reads it to tell an expiry load apart from a user reload.
        /// </summary>
        public ObservableProperty<bool> IsLoading { get; protected set; }
        public ObservableProperty<eBsbZoneMode> ZoneMode { get; protected set; }
        public ObservableProperty<IEnumerable<eBsbZoneMode>> AllowedZoneModes { get; protected set; }
        public ObservableProperty<bool> IsZoneProgram { get; protected set; }
        public ObservableProperty<bool> IsZoneComfort { get; protected set; }
        public ObservableProperty<bool> IsZoneReduced { get; protected set; }
        public ObservableProperty<bool> IsZoneOff { get; protected set; }
        public ObservableProperty<eNotificationType> NotificationType { get; protected set; }
        /// <summary>
        /// Carries two flags: IsEnabled comes from the zone's holiday capability, and Value is true
        /// only when the holiday service returns an active holiday.
        /// </summary>
        public ObservablePropertyEx<bool> IsHoliday { get; protected set; }
        public ObservableProperty<string> HolidayUntil { get; protected set; }
        public ObservableProperty<DateTime?> HolidayUntilAsDate { get; protected set; }
        public ObservableProperty<double> OutsideTemperature { get; protected set; }
        public ObservableProperty<bool> IsOutsideTemperatureVisible { get; protected set; }
        /// <summary>
        /// Its IsVisible flag is true only when the zone has a room sensor that reports no error.
        /// </summary>
        public ObservablePropertyEx<decimal> MeasuredTemp { get; protected set; }
        public ObservableProperty<decimal> DesiredTemp { get; protected set; }
        public ObservableProperty<decimal> StepTemp { get; protected set; }
        /// <summary>
        /// Range for the current mode, chosen in _Refresh; it is collapsed to a single protection
        /// value when the zone is Off.
        /// </summary>
        public ObservableProperty<Range<decimal>> RangeTemp { get; protected set; }
        /// <summary>
        /// Always the fixed 10–30 range; clamping and the percentage mapping use this range rather
        /// than RangeTemp.
        /// </summary>
        public ObservableProperty<Range<decimal>> WideRange { get; protected set; }
        public ObservableProperty<bool> HeatRequest { get; protected set; }
        public ObservableProperty<bool> ShowZoneModeButtons { get; protected set; }
        public ObservableProperty<bool> IsCoolingActive { get; protected set; }
        public ObservableProperty<bool> IsKnobEnabled { get; protected set; }
        /// <summary>
        /// Knob position from 0 to 1, mapped from temperature through TemperatureToPercentage.
        /// </summary>
        public ObservableProperty<decimal> KnobPercentage { get; protected set; }
        /// <summary>
        /// Last temperature chosen for the knob, either from the zone's desired temperature or from
        /// a user turn.
        /// </summary>
        public ObservableProperty<decimal> KnobValue { get; protected set; }
        /// <summary>
        /// Rounded temperature that the current KnobPercentage would set, recomputed by
        /// _KnobValueDisplayed whenever the percentage or the range changes.
        /// </summary>
        public ObservableProperty<decimal> KnobValueAttempted { get; protected set; }
        public ObservableProperty<string> UnitLabel { get; protected set; }
        public ObservableProperty<BusError> NotBlockingError { get; protected set; }
        public ObservableProperty<DateTime?> CurrentTimeProgSliceUntil { get; protected set; }
        public ObservableProperty<decimal> CurrentTimeProgSliceTemperature { get; protected set; }
        public ObservableProperty<bool> IsEco { get; protected set; }
        public ObservableProperty<bool> CanShowEcoIcon { get; protected set; }
        public ObservableProperty<bool> HasBoiler { get; protected set; }
        public ObservableProperty<bool> CascadeSys { get; protected set; }
        public ObservableProperty<bool> HybridSys { get; protected set; }
        public ObservableProperty<bool> HpSys { get; protected set; }
        public ObservableProperty<bool> HpCascadeSys { get; protected set; }
        public ObservableProperty<bool> IsFlameOn { get; protected set; }
        public ObservableProperty<bool> IsHeatingPumpOn { get; protected set; }
        public ObservableProperty<ePlantMode> PlantMode { get; protected set; }
        public ObservableProperty<FanFlameIconEnum> FanFlameIcon { get; protected set; }

        /// <summary>
        /// Explicit implementation so ILoadableViewModel callers see the same IsLoading instance.
        /// </summary>
        ObservableProperty<bool> ILoadableViewModel.IsLoading => IsLoading;

        public IMvvmCommand Reload { get; protected set; }
        public IMvvmCommand SaveZoneAutoMode { get; protected set; }
        public IMvvmCommand SaveZoneComfortMode { get; protected set; }
        public IMvvmCommand SaveZoneReducedMode { get; protected set; }
        public IMvvmCommand SaveZoneOff { get; protected set; }
        public IMvvmCommand DeleteHoliday { get; protected set; }
        public IMvvmCommand<int> ChangeZone { get; protected set; }

        public IMvvmCommand<decimal> SetTempByPercentage { get; protected set; }
        public IMvvmCommand<decimal> SetPercentageByTemp { get; protected set; }
             
        /// <summary>
        /// Resolved lazily through .Value or .@_; none of the three is read in the constructor.
        /// </summary>
        public readonly Injectable<IBsbHolidayService> BsbHolidayService = new Injectable<IBsbHolidayService>();
        public readonly Injectable<AppState> AppState = new Injectable<AppState>();
        public readonly Injectable<IAppSettings> AppSettings = new Injectable<IAppSettings>();

        /// <summary>
        /// Bounds of m_fixedRange, used by Program mode and by every clamp.
        /// </summary>
        private const decimal k_defaultMinMetric = 10m;
        private const decimal k_defaultMaxMetric = 30m;
        /// <summary>
        /// Step used in Program mode; the other modes take their step from the zone data.
        /// </summary>
        private const decimal k_defaultStep = 0.5m;

        private readonly Range<decimal> m_fixedRange = new Range<decimal>(k_defaultMinMetric, k_defaultMaxMetric);
        /// <summary>
        /// Every matching database change is funnelled through here, and only the notifications it
        /// lets survive call Refresh.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs> m_dbEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs>(500);
        /// <summary>
        /// Carries each rounded knob temperature; its Survived handler sends the value that
        /// survives.
        /// </summary>
        private readonly RepeatedEventSuppressor<Null, EventArgs<decimal>> m_knobEventSuppressor = new RepeatedEventSuppressor<Null, EventArgs<decimal>>(500);
        /// <summary>
        /// Starts linear so that TemperatureToPercentage works before the first refresh; _Refresh
        /// replaces it through PercToStrategyFactory.
        /// </summary>
        private IPercToTempStrategy m_percToTempStrategy = new LinearStrategy();

        /// <summary>
        /// Switching this to true triggers a load when the cached data has expired.
        /// </summary>
        public readonly Observable<bool> IsActive = new Observable<bool>(false);
        
        /// <summary>
        /// While true, database events are ignored and StartListeningDbEvents does nothing.
        /// </summary>
        private bool m_tutorialMode;
        /// <summary>
        /// True from a knob turn until its value is sent or the zone changes; while it is set,
        /// refreshes leave KnobPercentage and KnobValue on the user's pending choice.
        /// </summary>
        private bool m_knobDirty;
        private int m_zoneNum;
        /// <summary>
        /// Zone and mode captured at the moment of the knob turn, so the delayed send goes to that
        /// zone and mode even if ChangeZone runs first.
        /// </summary>
        private int m_knobZoneNum;
        private eBsbZoneMode m_knobZoneMode;

        /// <summary>
        /// Wires the suppressors, the computed properties and the commands; the suppressor handlers
        /// are attached first so that no notification can arrive without a listener.
        /// </summary>
        public BsbHomeViewModel(int zoneNum) : base(false)
        {
            m_dbEventSuppressor.Survived += _Handle_DbEventSuppressor_Survived;
            m_knobEventSuppressor.Survived += _Handle_KnobEventSuppressor_Survived;
            
            m_zoneNum = zoneNum;
            
            // Fixed to Celsius, matching IsCelsius, which always returns true.
            UnitLabel.Value = "°C";

            IsActive.Changed += _OnIsActiveChanged;

            // Set before the computed properties, because the knob value computation and
            // TemperatureToPercentage clamp against WideRange.
            WideRange.Value = m_fixedRange;

            // Recomputed whenever any equipment flag, the plant mode or the knob enablement
            // changes; see _FanFlameIconMode for the decision order.
            this.Compute(m => m.FanFlameIcon)
                .DependsOn(m => m.IsFlameOn)
                .DependsOn(m => m.IsHeatingPumpOn)
                .DependsOn(m => m.PlantMode)
                .DependsOn(m => m.HasBoiler)
                .DependsOn(m => m.CascadeSys)
                .DependsOn(m => m.HybridSys)
                .DependsOn(m => m.IsKnobEnabled)
                .Apply(_FanFlameIconMode)
                .Evaluate();
            
            this.Compute(m => m.IsZoneProgram).DependsOn(m => m.ZoneMode).Apply(m => m.ZoneMode.Value == eBsbZoneMode.Program).Evaluate();
            this.Compute(m => m.IsZoneComfort).DependsOn(m => m.ZoneMode).Apply(m => m.ZoneMode.Value == eBsbZoneMode.Comfort).Evaluate();
            this.Compute(m => m.IsZoneReduced).DependsOn(m => m.ZoneMode).Apply(m => m.ZoneMode.Value == eBsbZoneMode.Reduced).Evaluate();

            // The knob is enabled unless a holiday is active or the zone is Off, so it stays
            // enabled in Program mode as well.
            this.Compute(m => m.IsKnobEnabled)
                .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.IsHoliday)
                .DependsOn(m => m.IsZoneProgram)
                .Apply(m => !m.IsHoliday && !m.IsZoneOff)
                .Evaluate();

            // The mode buttons are hidden during a holiday and while the zone is Off.
            this.Compute(m => m.ShowZoneModeButtons)
                .DependsOn(m => m.ZoneMode)
                .DependsOn(m => m.IsHoliday)
                .Apply(m => !m.IsHoliday.Value && m.ZoneMode.Value != eBsbZoneMode.Off);

            this.Compute(m => m.NotificationType)
                .DependsOn(m => m.IsHoliday)
                .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.IsZoneComfort)
                .DependsOn(m => m.IsZoneReduced)
                .DependsOn(m => m.IsZoneProgram)
                .DependsOn(m => m.NotBlockingError)
                .DependsOn(m => m.FanFlameIcon)
                .Apply(_NotificationType);
            
            // Depends on RangeTemp as well, so a mode change that reloads the range also refreshes
            // the displayed attempt.
            this.Compute(m => m.KnobValueAttempted)
                .DependsOn(m => m.KnobPercentage)
                .DependsOn(m => m.RangeTemp)
                .Apply(_KnobValueDisplayed)
                ;
            
            // Reload stays enabled at all times; _Reload itself drops overlapping user reloads.
            this.Command(m => m.Reload).AlwaysEnabled().Execute(_Reload);
            // Each save command is disabled while the zone is already in its target mode, so, for
            // example, SaveZoneComfortMode is disabled in Comfort.
            this.Command(m => m.SaveZoneAutoMode).Enabled(m => !m.IsZoneProgram).Execute(_SaveAutoMode);
            this.Command(m => m.SaveZoneComfortMode).Enabled(m => !m.IsZoneComfort).Execute(_SaveComfortMode);
            this.Command(m => m.SaveZoneReducedMode).Enabled(m => !m.IsZoneReduced).Execute(_SaveReducedMode);
            this.Command(x => x.ChangeZone).AlwaysEnabled().Execute(_ChangeZone);
            this.Command(m => m.SaveZoneOff).DependsOn(m => m.IsZoneOff).Enabled(m => !m.IsZoneOff).Execute(_SaveZoneOff);

            // Usable only while the knob is enabled; listing RangeTemp as a dependency makes the
            // enabled state re-evaluated after every mode change.
            this.Command(m => m.SetTempByPercentage)
                .DependsOn(m => m.IsKnobEnabled)
                .DependsOn(m => m.RangeTemp)
                .Enabled(m => m.IsKnobEnabled)
                .Execute(_SetTempByPercentage);
            
            // Only available while a holiday is active.
            this.Command(m => m.DeleteHoliday).DependsOn(m => m.IsHoliday).Enabled(m => m.IsHoliday).Execute(_DeleteHoliday);
            
            this.Command(m => m.SetPercentageByTemp)
                .DependsOn(m => m.IsKnobEnabled)
                .DependsOn(m => m.RangeTemp)
                .Enabled(m => IsKnobEnabled)
                .Execute(_SetPercentageByTemp);
        }

        /// <summary>
        /// Returns silently when there is no current gateway or when the plant data, zone data or
        /// plant features are missing, so every property keeps its previous value until all four
        /// are available.
        /// </summary>
        public override void Refresh()
        {
            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

            if (snapshot.CurrentGatewayId.IsNullOrBlank())
            {
                return;
            }

            var plantData = Database.@_.BsbPlantData.TryGet(snapshot.CurrentGatewayId);

            if (plantData is null)
            {
                return;
            }

            var zoneData = Database.@_.BsbZoneData.TryGet(snapshot.CurrentGatewayId, m_zoneNum);

            if (zoneData is null)
            {
                return;
            }

            var features = Database.@_.PlantFeatures.TryGet(snapshot.CurrentGatewayId);

            if (features is null)
            {
                return;
            }

            _Refresh(plantData, zoneData, features);
        }

        /// <summary>
        /// The members below feed IPercToTempStrategyContext; Range returns the fixed 10–30 range,
        /// not the mode-specific RangeTemp.
        /// </summary>
        public int ZoneNumber => m_zoneNum;
        public Range<decimal> Range => m_fixedRange;
        Range<decimal> IPercToTempStrategyContext.Range => Range;
        public bool HasVirtualZones => false;

        /// <summary>
        /// Mirrors IsCoolingActive, which _Refresh sets before the strategy is rebuilt.
        /// </summary>
        public bool IsCooling => IsCoolingActive;

        public bool IsHeating => !IsCoolingActive;

        public bool IsCelsius => true;

        /// <summary>
        /// In tutorial mode the base listener is not started at all; once listening starts, an
        /// active screen also reloads expired data right away.
        /// </summary>
        public override void StartListeningDbEvents()
        {
            if (m_tutorialMode)
            {
                return;
            }
            
            base.StartListeningDbEvents();

            if (IsActive.Value)
            {
                _LoadDataIfExpired();
            }
        }

        /// <summary>
        /// Skips the load when there is no gateway or a load is already running, then checks the
        /// zone's cached record against the slow expiration policy and starts Reload without
        /// awaiting it.
        /// </summary>
        private void _LoadDataIfExpired()
        {
            var snapshot = AppState.Value.TakeSnapshot(m_zoneNum);

            if (!snapshot.HasCurrentGateway)
            {
                return;
            }

            if (IsLoading.Value)
            {
                return;
            }
            
            var zoneData = Database.@_.BsbZoneData.TryGet(snapshot.CurrentGatewayId, m_zoneNum);

            var isExpired = CacheExpirationPolicy.Slow.IsExpired(zoneData);

            // Set before Reload runs so that _Reload sees IsLoading as true: it skips the
            // duplicate guard, leaves Reload.Running false and passes false to the reload
            // operation.
            IsLoading.Value = isExpired;

            if (isExpired)
            {
                Reload.Execute();   // no await here
            }
        }

        /// <summary>
        /// Turns entity changes into refresh requests only when they belong to this view: plant
        /// data for the current gateway, and holidays or zone data for this zone on that gateway.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            if (m_tutorialMode)
            {
                return;
            }
            
            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

            if (!snapshot.HasCurrentGateway)
            {
                return;
            }

            switch (e.Value)
            {
                case BsbPlantData plantData:
                    if (plantData.GatewayId == snapshot.CurrentGatewayId)
                    {
                        m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }

                    break;

                case BsbHoliday holiday:
                    if (holiday.ZoneNumber == m_zoneNum && holiday.GatewayId == snapshot.CurrentGatewayId)
                    {
                        m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }

                    break;

                case BsbZoneData zoneData:
                    
                    if (zoneData.ZoneNumber == m_zoneNum && zoneData.GatewayId == snapshot.CurrentGatewayId)
                    {
                        m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }

                    break;
                
                // Time programs are matched only by the zone that ProgIdHelper reads from the
                // ProgId; no gateway check is made for them.
                case TimeProg timeProg:
                    
                    if (ProgIdHelper.Zone(timeProg.ProgId).ValueOrDefault() == m_zoneNum)
                    {
                        m_dbEventSuppressor.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }

                    break;
            }
        }

        /// <summary>
        /// Registers each observable property and command with the base class by getter, setter and
        /// name; the setter lambdas are the only place in this class where these properties are
        /// assigned.
        /// </summary>
        protected override void _DoInitObservables()
        {
            _AddObservable(this, x => x.UserMessage, (x, val) => x.UserMessage = val, nameof(UserMessage));

            _AddObservable(this, x => x.IsLoading, (x, val) => x.IsLoading = val, nameof(IsLoading));
            _AddObservable(this, x => x.ZoneMode, (x, val) => x.ZoneMode = val, nameof(ZoneMode));
            _AddObservable(this, x => x.AllowedZoneModes, (x, val) => x.AllowedZoneModes = val, nameof(AllowedZoneModes));
            _AddObservable(this, x => x.IsZoneProgram, (x, val) => x.IsZoneProgram = val, nameof(IsZoneProgram));
            _AddObservable(this, x => x.IsZoneComfort, (x, val) => x.IsZoneComfort = val, nameof(IsZoneComfort));
            _AddObservable(this, x => x.IsZoneReduced, (x, val) => x.IsZoneReduced = val, nameof(IsZoneReduced));
            _AddObservable(this, x => x.IsZoneOff, (x, val) => x.IsZoneOff = val, nameof(IsZoneOff));
            _AddObservable(this, x => x.NotificationType, (x, val) => x.NotificationType = val, nameof(NotificationType));
            _AddObservable(this, x => x.IsHoliday, (x, val) => x.IsHoliday = val, nameof(IsHoliday));
            _AddObservable(this, x => x.HolidayUntil, (x, val) => x.HolidayUntil = val, nameof(HolidayUntil));
            _AddObservable(this, x => x.HolidayUntilAsDate, (x, val) => x.HolidayUntilAsDate = val, nameof(HolidayUntilAsDate));
            _AddObservable(this, x => x.OutsideTemperature, (x, val) => x.OutsideTemperature = val, nameof(OutsideTemperature));
            _AddObservable(this, x => x.IsOutsideTemperatureVisible, (x, val) => x.IsOutsideTemperatureVisible = val, nameof(IsOutsideTemperatureVisible));
            _AddObservable(this, x => x.MeasuredTemp, (x, val) => x.MeasuredTemp = val, nameof(MeasuredTemp));
            _AddObservable(this, x => x.DesiredTemp, (x, val) => x.DesiredTemp = val, nameof(DesiredTemp));
            _AddObservable(this, x => x.RangeTemp, (x, val) => x.RangeTemp = val, nameof(RangeTemp));
            _AddObservable(this, x => x.WideRange, (x, val) => x.WideRange = val, nameof(WideRange));
            _AddObservable(this, x => x.StepTemp, (x, val) => x.StepTemp = val, nameof(StepTemp));
            _AddObservable(this, x => x.HeatRequest, (x, val) => x.HeatRequest = val, nameof(HeatRequest));
            _AddObservable(this, x => x.ShowZoneModeButtons, (x, val) => x.ShowZoneModeButtons = val, nameof(ShowZoneModeButtons));
            _AddObservable(this, x => x.IsCoolingActive, (x, val) => x.IsCoolingActive = val, nameof(IsCoolingActive));
            _AddObservable(this, x => x.IsKnobEnabled, (x, val) => x.IsKnobEnabled = val, nameof(IsKnobEnabled));
            _AddObservable(this, x => x.KnobPercentage, (x, val) => x.KnobPercentage = val, nameof(KnobPercentage));
            _AddObservable(this, x => x.KnobValue, (x, val) => x.KnobValue = val, nameof(KnobValue));
            _AddObservable(this, x => x.KnobValueAttempted, (x, val) => x.KnobValueAttempted = val, nameof(KnobValueAttempted));
            _AddObservable(this, x => x.UnitLabel, (x, val) => x.UnitLabel = val, nameof(UnitLabel));
            _AddObservable(this, x => x.NotBlockingError, (x, val) => x.NotBlockingError = val, nameof(NotBlockingError));
            _AddObservable(this, x => x.CurrentTimeProgSliceUntil, (x, val) => x.CurrentTimeProgSliceUntil = val, nameof(CurrentTimeProgSliceUntil));
            _AddObservable(this, x => x.CurrentTimeProgSliceTemperature, (x, val) => x.CurrentTimeProgSliceTemperature = val, nameof(CurrentTimeProgSliceTemperature));
            _AddObservable(this, x => x.IsEco, (x, val) => x.IsEco = val, nameof(IsEco));
            _AddObservable(this, x => x.CanShowEcoIcon, (x, val) => x.CanShowEcoIcon = val, nameof(CanShowEcoIcon));
            _AddObservable(this, x => x.HasBoiler, (x, val) => x.HasBoiler = val, nameof(HasBoiler));
            _AddObservable(this, x => x.HybridSys, (x, val) => x.HybridSys = val, nameof(HybridSys));
            _AddObservable(this, x => x.CascadeSys, (x, val) => x.CascadeSys = val, nameof(CascadeSys));
            _AddObservable(this, x => x.HpSys, (x, val) => x.HpSys = val, nameof(HpSys));
            _AddObservable(this, x => x.HpCascadeSys, (x, val) => x.HpCascadeSys = val, nameof(HpCascadeSys));
            _AddObservable(this, x => x.IsFlameOn, (x, val) => x.IsFlameOn = val, nameof(IsFlameOn));
            _AddObservable(this, x => x.IsHeatingPumpOn, (x, val) => x.IsHeatingPumpOn = val, nameof(IsHeatingPumpOn));
            _AddObservable(this, x => x.PlantMode, (x, val) => x.PlantMode = val, nameof(PlantMode));
            _AddObservable(this, x => x.FanFlameIcon, (x, val) => x.FanFlameIcon = val, nameof(FanFlameIcon));

            _AddCommand(this, x => x.Reload, (x, val) => x.Reload = val, nameof(Reload));
            _AddCommand(this, x => x.SaveZoneAutoMode, (x, val) => x.SaveZoneAutoMode = val, nameof(SaveZoneAutoMode));
            _AddCommand(this, x => x.SaveZoneComfortMode, (x, val) => x.SaveZoneComfortMode = val, nameof(SaveZoneComfortMode));
            _AddCommand(this, x => x.SaveZoneReducedMode, (x, val) => x.SaveZoneReducedMode = val, nameof(SaveZoneReducedMode));
            _AddCommand(this, x => x.SaveZoneOff, (x, val) => x.SaveZoneOff = val, nameof(SaveZoneOff));
            _AddCommand(this, x => x.DeleteHoliday, (x, val) => x.DeleteHoliday = val, nameof(DeleteHoliday));
            _AddCommand(this, x => x.ChangeZone, (x, val) => x.ChangeZone = val, nameof(ChangeZone));
            _AddCommand(this, x => x.SetTempByPercentage, (x, val) => x.SetTempByPercentage = val, nameof(SetTempByPercentage));
            _AddCommand(this, x => x.SetPercentageByTemp, (x, val) => x.SetPercentageByTemp = val, nameof(SetPercentageByTemp));
        }

        /// <summary>
        /// Maps a temperature to a 0–1 knob position on WideRange: values below 10 give 0, values
        /// above 30 give 1, and exactly 10 gives 0 without calling the strategy; anything else is
        /// converted through doubles by m_percToTempStrategy.ToPerc.
        /// </summary>
        public decimal TemperatureToPercentage(decimal value)
        {
            if (value < WideRange.Value.LowerBound)
            {
                return decimal.Zero;
            }

            if (value > WideRange.Value.UpperBound)
            {
                return decimal.One;
            }

            if (value - WideRange.Value.LowerBound == decimal.Zero)
            {
                return decimal.Zero;
            }

            return Convert.ToDecimal(m_percToTempStrategy.ToPerc(Convert.ToDouble(value), this));
        }

        /// <summary>
        /// Copies one consistent set of plant, zone and feature data into the properties. The order
        /// matters: the range and cooling flag are set before the strategy is rebuilt, and the
        /// strategy before the knob is positioned.
        /// </summary>
        private void _Refresh(BsbPlantData plantData, BsbZoneData zoneData, PlantFeatures features)
        {
            var busErrors = Database.@_.BusErrors.Where(plantData.GatewayId);

            // Only the first non-blocking bus error of the gateway is shown; the value is null
            // when there is none, which clears the Error notification.
            NotBlockingError.Value = busErrors.FirstOrDefault(x => !x.IsBlocking);

            IsOutsideTemperatureVisible.Value = plantData.HasOutsideTempProbe && !plantData.OutsideTempError;
            OutsideTemperature.Value = plantData.OutsideTemp;
            
            ZoneMode.Value = zoneData.Mode.Value;
            // Replaced with an empty sequence when the zone reports no allowed options, so
            // bindings never see null.
            AllowedZoneModes.Value = zoneData.Mode.AllowedOptions.EmptyIfNull();
            IsCoolingActive.Value = zoneData.IsCoolingActive;
            
            IsHoliday.IsEnabled.Value = zoneData.IsHolidayEnabled;

            var holiday = BsbHolidayService.Value.TryGetActiveHoliday(plantData.GatewayId, m_zoneNum);

            IsHoliday.Value = holiday is not null;
            
            if (holiday is null)
            {
                HolidayUntil.Value = string.Empty;
                HolidayUntilAsDate.Value = default(DateTime?);
            }
            else
            {
                var culture = AppEnvironment.@_.SystemCulture;
                var date = holiday.Period.UpperBound;
                
                // Formatted with the device's short date pattern; HolidayUntilAsDate keeps the raw
                // end of the holiday period for code that needs the date itself.
                var dateAsString = date.ToString(culture.DateTimeFormat.ShortDatePattern);

                HolidayUntil.Value = dateAsString;
                HolidayUntilAsDate.Value = date;
            }
            
            IsZoneOff.Value = zoneData.Mode.Value == eBsbZoneMode.Off;
            // Reads IsLoading at refresh time, so the eco icon stays hidden for any refresh that
            // happens while an expiry load is running.
            CanShowEcoIcon.Value = !zoneData.IsCoolingActive && !IsLoading;

            HeatRequest.Value = zoneData.HeatOrCoolRequest;

            MeasuredTemp.Value = Convert.ToDecimal(zoneData.RoomTemp);
            MeasuredTemp.IsVisible.Value = zoneData.HasRoomSensor && !zoneData.RoomTempError;

            DesiredTemp.Value = Convert.ToDecimal(zoneData.DesiredRoomTemp);

            // Picks the knob range and step from the cooling or heating set of zone values. When
            // the zone is Off, both bounds are set to the protection temperature and the comfort
            // step is used; Program uses the fixed 10–30 range with a 0.5 step. Any other mode
            // throws, and the exception leaves Refresh.
            if (zoneData.IsCoolingActive)
            {
                switch (zoneData.Mode.Value)
                {
                    case eBsbZoneMode.Off:
                        RangeTemp.Value = new Range<decimal>(Convert.ToDecimal(zoneData.CoolProtectionTemp), Convert.ToDecimal(zoneData.CoolProtectionTemp));
                        StepTemp.Value = Convert.ToDecimal(zoneData.CoolComfortTemp.Step);
                        break;

                    case eBsbZoneMode.Program:
                        RangeTemp.Value = m_fixedRange;
                        StepTemp.Value = k_defaultStep;
                        break;

                    case eBsbZoneMode.Reduced:
                        RangeTemp.Value = new Range<decimal>(Convert.ToDecimal(zoneData.CoolReducedTemp.Min), Convert.ToDecimal(zoneData.CoolReducedTemp.Max));
                        StepTemp.Value = Convert.ToDecimal(zoneData.CoolReducedTemp.Step);
                        break;

                    case eBsbZoneMode.Comfort:
                        RangeTemp.Value = new Range<decimal>(Convert.ToDecimal(zoneData.CoolComfortTemp.Min), Convert.ToDecimal(zoneData.CoolComfortTemp.Max));
                        StepTemp.Value = Convert.ToDecimal(zoneData.CoolComfortTemp.Step);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                switch (zoneData.Mode.Value)
                {
                    case eBsbZoneMode.Off:
                        RangeTemp.Value = new Range<decimal>(Convert.ToDecimal(zoneData.ChProtectionTemp), Convert.ToDecimal(zoneData.ChProtectionTemp));
                        StepTemp.Value = Convert.ToDecimal(zoneData.ChComfortTemp.Step);
                        break;

                    case eBsbZoneMode.Program:
                        RangeTemp.Value = m_fixedRange;
                        StepTemp.Value = k_defaultStep;
                        break;

                    case eBsbZoneMode.Reduced:
                        RangeTemp.Value = new Range<decimal>(Convert.ToDecimal(zoneData.ChReducedTemp.Min), Convert.ToDecimal(zoneData.ChReducedTemp.Max));
                        StepTemp.Value = Convert.ToDecimal(zoneData.ChReducedTemp.Step);
                        break;

                    case eBsbZoneMode.Comfort:
                        RangeTemp.Value = new Range<decimal>(Convert.ToDecimal(zoneData.ChComfortTemp.Min), Convert.ToDecimal(zoneData.ChComfortTemp.Max));
                        StepTemp.Value = Convert.ToDecimal(zoneData.ChComfortTemp.Step);
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            // Rebuilt after IsCoolingActive and RangeTemp are updated, so anything the factory
            // reads from this context already reflects the new data.
            m_percToTempStrategy = PercToStrategyFactory.Create(this);

            // DesiredTemp was already updated above; while the knob is dirty, this call leaves
            // KnobPercentage and KnobValue on the user's pending choice.
            _SetDesiredTempAndKnobValue(DesiredTemp.Value);

            var isEco = false;

            // Eco applies only when heating outside a holiday and the desired temperature equals
            // the recommended comfort temperature exactly; for example, a desired 20 and a
            // recommended 20 give true, while 20.5 gives false.
            if (!IsCoolingActive && !IsHoliday)
            {
                isEco = DesiredTemp.Value == (decimal) AppSettings.Value.RecommendedComfortTemp;
            }

            IsEco.Value = isEco;

            // A null slice clears the "until" time and shows zero; otherwise the slice's
            // TemperatureId picks the comfort value (id 1) or the reduced value (any other id) of
            // the active heating or cooling set.
            var currentSlice = _CurrentTimeProgSlice(plantData.GatewayId);

            if (currentSlice is null)
            {
                CurrentTimeProgSliceUntil.Value = default(DateTime?);
                CurrentTimeProgSliceTemperature.Value = decimal.Zero;
            }
            else
            {
                CurrentTimeProgSliceUntil.Value = currentSlice.Item1;

                var slice = currentSlice.Item2;

                if (zoneData.IsCoolingActive)
                {
                    CurrentTimeProgSliceTemperature.Value = Convert.ToDecimal(slice.TemperatureId == 1 ? zoneData.CoolComfortTemp.Value : zoneData.CoolReducedTemp.Value);
                }
                else
                {
                    CurrentTimeProgSliceTemperature.Value = Convert.ToDecimal(slice.TemperatureId == 1 ? zoneData.ChComfortTemp.Value : zoneData.ChReducedTemp.Value);
                }
            }

            // Always Summer here, so the FanHeating and FanCooling branches of _FanFlameIconMode,
            // which need HeatingOnly, Winter, Cooling or CoolingOnly, cannot match after a
            // refresh.
            PlantMode.Value = ePlantMode.Summer;
            HasBoiler.Value = features.HasBoiler;
            CascadeSys.Value = features.IsCascadeSystem;
            HybridSys.Value = features.IsHybridSystem;
            HpSys.Value = features.IsHpSystem;
            HpCascadeSys.Value = features.IsHpCascadeSystem;

            // Looks up the gateway through AppState's current gateway rather than the plant
            // data's, and only the items that _DataItems keeps for these features.
            var dataItems = Database.@_.DataItems.Where(AppState.@_.CurrentGatewayId, _DataItems(features));

            //get IsFlameOn
            if (dataItems.Any(x => x.ItemId == eDataItemId.ZOP_DHW_BOILER))
            {
                var dataItem = dataItems.First(x => x.ItemId == eDataItemId.ZOP_DHW_BOILER);
                IsFlameOn.Value = dataItem.ValueAsBoolean();
            }

            //Get IsHeatingPumpOn
            if (dataItems.Any(x => x.ItemId == eDataItemId.ZOP_RHEATING_PUMP))
            {
                var dataItem = dataItems.First(x => x.ItemId == eDataItemId.ZOP_RHEATING_PUMP);
                IsHeatingPumpOn.Value = dataItem.ValueAsBoolean();
            }
        }

        /// <summary>
        /// Keeps the four candidate items in their listed order, dropping any that the plant cannot
        /// request; the hash set makes each membership test a single lookup.
        /// </summary>
        private static IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
        {
            var dataItems = Enumerable.ToHashSet(features.BsbRequestableItems());

            return fn().Where(x => dataItems.Contains(x));

            IEnumerable<eDataItemId> fn()
            {
                yield return eDataItemId.ZOP_DHW_BOILER;
                yield return eDataItemId.ZOP_RHEATING_PUMP;
                yield return eDataItemId.ZOP_FAN;
                yield return eDataItemId.ZOP_RCOOLING_PUMP;
            }
        }

        /// <summary>
        /// Returns the time at which the program next switches to a different temperature level,
        /// paired with the slice active now, or null when there is no program or no later slice
        /// with a different level.
        /// </summary>
        private Tuple<DateTime, DaySlice> _CurrentTimeProgSlice(string gatewayId)
        {
            const int k_nextDay = 1;

            var plant = Database.@_.Plants.Get(gatewayId);

            /* BSB track the timeprogram of the actual mode [comfort|reduced] ignoring 
               the mode [program|off|fixed], so it doesn't matter if mode program or not;
               the night|day activation time is the same as described by the actual mode 
             */
            var progId = IsCooling ? (int) ProgIdHelper.ToCoolingProg((eProgId) ZoneNumber) : ZoneNumber;
            // BSB plants always use the zone number directly, which overrides the cooling mapping
            // chosen above.
            if (plant.IsBsb) progId = ZoneNumber;

            var prog = Database.@_.TimeProgs.TryGet(gatewayId, (eProgId) progId);

            if (prog is not null)
            {
                var localTime = plant.LocalTime(Clock.@_);
                var slices = prog.WeeklyPlan.TimedSlices(localTime).ToArray();
                // Throws if no slice contains the plant's local time.
                var currSlice = slices.First(x => x.Item1.Contains(localTime));
                var currTemp = currSlice.Item2.TemperatureId;
                // Item3 is used as the slice's position in the array, so the search starts at the
                // slice right after the current one.
                var j = currSlice.Item3 + k_nextDay;

                // For example, with the current slice at position 2 on comfort, position 3 also on
                // comfort and position 4 on reduced, the result is the start time of position 4.
                var untilSlice = slices.Skip(j).FirstOrDefault(x => x.Item2.TemperatureId != currTemp);

                if (untilSlice is not null)
                {
                    return Tuple.Create(untilSlice.Item1.LowerBound, currSlice.Item2);
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the first IConfirmMessage among the command arguments and shows it with onConfirm
        /// and a no-op cancel; without one, the action runs immediately.
        /// </summary>
        private void _ConfirmOrExecute(object[] arg, Action onConfirm)
        {
            var confirm = arg.OfType<IConfirmMessage>().FirstOrDefault();

            if (confirm is not null)
            {
                confirm.Show(onConfirm, delegate { });
            }
            else
            {
                onConfirm();
            }
        }

        /// <summary>
        /// Like the other save methods below, it takes the snapshot inside OnConfirm, so the zone
        /// and gateway are read when the user confirms rather than when the command fires.
        /// </summary>
        private void _SaveAutoMode(object[] obj)
        {
            void OnConfirm()
            {
                var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

                OperationQueue.@_.Enqueue(new SetBsbZoneAutoAsyncOperation(snapshot));
            }

            _ConfirmOrExecute(obj, OnConfirm);
        }

        private void _SaveComfortMode(object[] obj)
        {
            void OnConfirm()
            {
                var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

                OperationQueue.@_.Enqueue(new SetBsbZoneComfortAsyncOperation(snapshot) );
            }

            _ConfirmOrExecute(obj, OnConfirm);
        }

        private void _SaveReducedMode(object[] obj)
        {
            void OnConfirm()
            {
                var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

                OperationQueue.@_.Enqueue(new SetBsbZoneReducedAsyncOperation(snapshot) );
            }

            _ConfirmOrExecute(obj, OnConfirm);
        }

        private void _SaveZoneOff(object[] obj)
        {
            void OnConfirm()
            {
                var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

                OperationQueue.@_.Enqueue(new SetBsbZoneOffAsyncOperation(snapshot) );
            }

            _ConfirmOrExecute(obj, OnConfirm);
        }

        /// <summary>
        /// Turns a 0–1 knob position into a set-point and reports nothing back when the result
        /// equals the current desired temperature. Otherwise it snaps the knob to the rounded
        /// value, records the zone and mode, and queues the value on the knob suppressor for a
        /// delayed send.
        /// </summary>
        private void _SetTempByPercentage(decimal percentage)
        {
            Check.That<PreCondition>().WithId("191002184811").IsTrue(percentage >= decimal.Zero && percentage <= decimal.One);

            var temp = m_percToTempStrategy.ToTemp((double) percentage, this);
            var minTemp = Convert.ToDouble(WideRange.Value.LowerBound);
            var maxTemp = Convert.ToDouble(WideRange.Value.UpperBound);

            // Clamped to the fixed 10–30 range, not to the mode-specific RangeTemp.
            if (temp < minTemp)
            {
                temp = minTemp;
            }

            if (temp > maxTemp)
            {
                temp = maxTemp;
            }

            var step = Convert.ToDouble(StepTemp.Value);

            // Rounds to the step: with step 0.5, a value of 21.3 has a fraction of 0.3, which is
            // neither below 0.25 nor above 0.75, so it becomes 21.5; 21.1 becomes 21 and 21.8
            // becomes 22. After clamping, the fraction is never negative, so the else branch only
            // handles whole numbers, which stay unchanged.
            var tempInt = (int) temp;
            var tempDecimals = temp - tempInt; 

            if (tempDecimals > 0)
            {
                if (tempDecimals < step/2)
                {
                    temp = tempInt;
                }
                else if (tempDecimals > step*1.5)
                {
                    temp = tempInt + 2*step;
                }
                else
                {
                    temp = tempInt + step;
                }
            }
            else
            {
                if(Math.Abs(tempDecimals) > step/2)
                {
                    temp = tempInt - step;
                }
                else
                {
                    temp = tempInt;
                }
            }

            if (Convert.ToDecimal(temp) == (decimal) DesiredTemp)
            {
                return;
            }

            // The knob is moved to the rounded temperature's position, so it snaps to a valid
            // step.
            var perc = TemperatureToPercentage(Convert.ToDecimal(temp));

            KnobPercentage.Value = perc;

            var val = Convert.ToDecimal(temp);

            KnobValue.Value = val;

            m_knobZoneNum = m_zoneNum;
            m_knobZoneMode = ZoneMode.Value;
            m_knobEventSuppressor.NotifyEvent(Null.Instance, val);
            // Set after notifying, and cleared again by the suppressor's Survived handler or by
            // ChangeZone.
            m_knobDirty = true;
        }

        /// <summary>
        /// Only moves the knob; it sends nothing and does not mark the knob dirty.
        /// </summary>
        private void _SetPercentageByTemp(decimal val)
        {
            KnobPercentage.Value = TemperatureToPercentage(val);
        }

        private void _OnIsActiveChanged(object sender, Observable<bool>.ChangedEventArgs e)
        {
            if (e.NewValue)
            {
                _LoadDataIfExpired();
            }
        }

        /// <summary>
        /// Clearing m_knobDirty lets the new zone's desired temperature reach the knob on the
        /// Refresh that follows; a send that is still pending keeps its captured zone.
        /// </summary>
        private void _ChangeZone(int zone)
        {
            if (m_zoneNum == zone)
            {
                return;
            }

            m_zoneNum = zone;
            m_knobDirty = false;

            Refresh();

            _LoadDataIfExpired();
        }

        /// <summary>
        /// async void, so exceptions from the operation are not returned to the caller. The guard
        /// drops only a user reload that overlaps another user reload. A user reload (IsLoading
        /// false) sets Running and passes true to the operation; an expiry load (IsLoading true)
        /// passes false and leaves Running unset. Both flags are cleared once the operation
        /// completes.
        /// </summary>
        private async void _Reload(object[] obj)
        {
            if (!IsLoading && Reload.Running.Value)
            {
                return;
            }
            
            Reload.Running.Value = !IsLoading;
            
            var operation = new BsbReloadHomeDataAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), !IsLoading);

            OperationQueue.@_.Enqueue(operation);

            await _Await(operation);

            Reload.Running.Value = false;
            IsLoading.Value = false;
        }

        /// <summary>
        /// Does nothing while a knob change is pending, so a refresh cannot pull the knob back
        /// before the user's value is sent.
        /// </summary>
        private void _SetDesiredTempAndKnobValue(decimal value)
        {
            if (m_knobDirty)
            {
                return;
            }

            var valueAsDecimal = Convert.ToDecimal(value);
            DesiredTemp.Value = value;
            
            KnobPercentage.Value = TemperatureToPercentage(valueAsDecimal);
            KnobValue.Value = valueAsDecimal;
        }

        /// <summary>
        /// Uses the same clamp and step rounding as _SetTempByPercentage but has no side effects;
        /// it reads this instance's state rather than the model argument.
        /// </summary>
        private decimal _KnobValueDisplayed(BsbHomeViewModel model)
        {
            var temp = m_percToTempStrategy.ToTemp((double) KnobPercentage.Value, this);
            var minTemp = Convert.ToDouble(WideRange.Value.LowerBound);
            var maxTemp = Convert.ToDouble(WideRange.Value.UpperBound);

            if (temp < minTemp)
            {
                temp = minTemp;
            }

            if (temp > maxTemp)
            {
                temp = maxTemp;
            }

            var step = Convert.ToDouble(StepTemp.Value);

            var tempInt = (int) temp;
            var tempDecimals = temp - tempInt; 
            
            if (tempDecimals > 0)
            {
                if (tempDecimals < step/2)
                {
                    temp = tempInt;
                }
                else if (tempDecimals > step*1.5)
                {
                    temp = tempInt + 2*step;
                }
                else
                {
                    temp = tempInt + step;
                }
            }
            else
            {
                if(Math.Abs(tempDecimals) > step/2)
                {
                    temp = tempInt - step;
                }
                else
                {
                    temp = tempInt;
                }
            }
            
            return Convert.ToDecimal(temp);
        }
        
        /// <summary>
        /// Shows nothing while the knob is disabled. A burning flame on a boiler or cascade system
        /// that is not hybrid shows the flame; otherwise a running heating pump on a heat-pump,
        /// hybrid or heat-pump-cascade system shows the heating or cooling fan, depending on the
        /// plant mode.
        /// </summary>
        private static FanFlameIconEnum _FanFlameIconMode(BsbHomeViewModel arg)
        {
            if (!arg.IsKnobEnabled)
            {
                return FanFlameIconEnum.None;
            }

            if (arg.IsFlameOn && (arg.HasBoiler || arg.CascadeSys) && !arg.HybridSys)
            {
                return FanFlameIconEnum.Flame;
            }

            if (arg.IsHeatingPumpOn && (arg.PlantMode == ePlantMode.HeatingOnly || arg.PlantMode == ePlantMode.Winter) && (arg.HpSys || arg.HybridSys || arg.HpCascadeSys))
            {
                return FanFlameIconEnum.FanHeating;
            }

            if (arg.IsHeatingPumpOn && (arg.PlantMode == ePlantMode.Cooling || arg.PlantMode == ePlantMode.CoolingOnly) && (arg.HpSys || arg.HybridSys || arg.HpCascadeSys))
            {
                return FanFlameIconEnum.FanCooling;
            }

            return FanFlameIconEnum.None;
        }
        
        /// <summary>
        /// Queued at once, without the confirmation step that the mode commands use.
        /// </summary>
        private void _DeleteHoliday(object[] obj)
        {
            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);

            OperationQueue.@_.Enqueue(new RemoveBsbHolidayAsyncOperation(snapshot) );
        }

        /// <summary>
        /// An Off zone and an active holiday take priority over a bus error, so the Error banner
        /// appears only when neither applies.
        /// </summary>
        private eNotificationType _NotificationType(BsbHomeViewModel model)
        {
            var hasError = model.NotBlockingError.Value is not null;

            if (model.IsZoneOff)
            {
                return eNotificationType.ZoneOff;
            }

            if (model.IsHoliday)
            {
                return eNotificationType.Holiday;
            }

            if (hasError)
            {
                return eNotificationType.Error;
            }

            if (model.IsZoneProgram)
            {
                return eNotificationType.Auto;
            }

            if (model.IsZoneComfort || model.IsZoneReduced)
            {
                return eNotificationType.TurnOnAuto;
            }

            return eNotificationType.None;
        }
        
        /// <summary>
        /// Every surviving database notification re-reads the whole zone through Refresh.
        /// </summary>
        private void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            Refresh();
        }

        /// <summary>
        /// Sends only in Comfort or Reduced mode; in Program or Off the knob value is dropped, yet
        /// m_knobDirty is still cleared, so the next refresh restores the zone's own desired
        /// temperature.
        /// </summary>
        private void _Handle_KnobEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs<decimal>> e)
        {
            var valToSend = e.Args.Value;

            if (m_knobZoneMode == eBsbZoneMode.Comfort)
            {
                var snapshot = AppState.@_.TakeSnapshot(m_knobZoneNum);

                OperationQueue.@_.Enqueue(new SetBsbComfortTempAsyncOperation(snapshot, valToSend));
            }
            else if (m_knobZoneMode == eBsbZoneMode.Reduced)
            {
                var snapshot = AppState.@_.TakeSnapshot(m_knobZoneNum);

                OperationQueue.@_.Enqueue(new SetBsbReducedTempAsyncOperation(snapshot, valToSend));   
            }
            
            m_knobDirty = false;
        }
        
        #region Tutorial

        /// <summary>
        /// The flag is set before listening stops, so any late entity event is ignored. The values
        /// below leave the zone in Program mode with no holiday, so the knob stays enabled and the
        /// icon shows nothing.
        /// </summary>
        public void EnterTutorialMode()
        {
            m_tutorialMode = true;
            
            StopListeningDbEvents();
            
            //  set observable as needed by the tutorial
            ZoneMode.Value = eBsbZoneMode.Program;
            IsCoolingActive.Value = false;
            AllowedZoneModes.Value = EnumHelper<eBsbZoneMode>.Values;
            ShowZoneModeButtons.Value = true;
            NotificationType.Value = eNotificationType.Auto;
            IsZoneOff.Value = false;
            IsHoliday.Value = false;
            IsHeatingPumpOn.Value = false;
            IsFlameOn.Value = false;
            PlantMode.Value = ePlantMode.Summer;
            HasBoiler.Value = false;
            CascadeSys.Value = false;
            HybridSys.Value = false;
            HpSys.Value = false;
            HpCascadeSys.Value = false;
        }

        /// <summary>
        /// The flag has to be cleared first, because StartListeningDbEvents returns early while it
        /// is still set.
        /// </summary>
        public void ExitTutorialMode()
        {
            m_tutorialMode = false;
            
            StartListeningDbEvents();
        }

        #endregion Tutorial
    }
}
