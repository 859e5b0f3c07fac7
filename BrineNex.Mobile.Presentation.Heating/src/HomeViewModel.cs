/*
 * Holds the state of the heating home screen view model: default temperature limits, the
 * observable properties the view binds to, the commands it invokes, and the private fields behind
 * zone selection, tutorial mode and the knob. The class implements IPercToTempStrategyContext and
 * keeps an IPercToTempStrategy field, so percentages arriving through SetTempByPercentage can be
 * converted to temperatures by whichever strategy is assigned. Nearly every property has a
 * protected setter, so the wrapper instances can be replaced only inside this class hierarchy,
 * while the view reads them and calls the commands.
 */
using UtilsLite;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Common.UnitOfMeasures;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using System;
using BrineNex.Mobile.Presentation.Tutorials;
using eMeasurementSystem = BrineNex.Mobile.Entities.eMeasurementSystem;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        #region fields & properties

        #region default temps
        /// <summary>
        /// The limits below are doubles, but RangeTemp and StepTemp hold decimals, so C# requires
        /// an explicit conversion wherever these constants feed those properties.
        /// </summary>
        private const double k_antifreezeMetric = 5.0;

        /// <summary>
        /// At the 0.5 step this 20 to 100 range spans 160 steps, against 40 steps for the 10 to 30
        /// range below.
        /// </summary>
        const double k_defaultMinMetricNoAutoThermo = 20.0;
        const double k_defaultMaxMetricNoAutoThermo = 100.0;

        const double k_defaultMinMetric = 10.0;
        const double k_defaultMaxMetric = 30.0;
        /// <summary>
        /// This pair is symmetric around zero and spans 28 degrees, giving 56 steps of 0.5, so it
        /// can also hold negative values, unlike the other ranges.
        /// </summary>
        const double k_defaultMinMetricVirt = -14.0;
        const double k_defaultMaxMetricVirt = 14.0;

        /// <summary>
        /// A single step value serves all three ranges, so changing it changes the step count of
        /// each one.
        /// </summary>
        const double k_defaultStep = 0.5;

        #endregion

        #region visual clues

        public ObservableProperty<KnobHandlerState> HomeKnobHandlerState { get; protected set; }
        /// <summary>
        /// Unlike its neighbours the setter is private, so derived classes can read this property
        /// but cannot replace it; only this class, in any of its partial declarations, can.
        /// </summary>
        public ObservableProperty<bool> HandlerWithOffset { get; private set; }
        public ObservableProperty<bool> IsLoading { get; protected set; }
        public ObservableProperty<bool> IsOn { get; protected set; }
        public ObservableProperty<bool> IsSummer { get; protected set; }
        public ObservableProperty<bool> IsHoliday { get; protected set; }
        public ObservableProperty<bool> IsZoneManual { get; protected set; }
        public ObservableProperty<bool> IsZoneProgram { get; protected set; }
        public ObservableProperty<bool> IsZoneProgramSmart { get; protected set; }
        public ObservableProperty<bool> IsZoneOff { get; protected set; }
        public ObservableProperty<bool> IsZoneDeroga { get; protected set; }


        /// <summary>
        /// Measured and desired temperatures are decimals, while OutsideTemperature is a nullable
        /// double, so values moving between them need conversion.
        /// </summary>
        public ObservableProperty<decimal> MeasuredTemp { get; protected set; }
        public ObservableProperty<decimal> DesiredTemp { get; protected set; }
        public ObservableProperty<Range<decimal>> RangeTemp { get; protected set; }
        public ObservableProperty<decimal> StepTemp { get; protected set; }
        public ObservableProperty<bool> KnobEnabled { get; protected set; }
        public ObservableProperty<decimal> KnobPercentage { get; protected set; }
        public ObservableProperty<decimal> KnobValue { get; protected set; }
        public ObservableProperty<string> UnitLabel { get; protected set; }
        public ObservableProperty<eOperMode> OperativeMode { get; protected set; }
        public ObservableProperty<bool> ShowZoneModeButtons { get; protected set; }
        /// <summary>
        /// The deroga end is exposed both as text and as the nullable date below; both have to be
        /// updated together or the view can show two different ends.
        /// </summary>
        public ObservableProperty<string> ZoneDerogaUntilAsText { get; protected set; }
        /// <summary>
        /// Null here means no end date is set.
        /// </summary>
        public ObservableProperty<DateTime?> ZoneDerogaUntil { get; protected set; }
        public ObservableProperty<decimal> ZoneDerogaTemperature { get; protected set; }
        /// <summary>
        /// HolidayUntil is a string, and HolidayUntilAsDate further down holds the same end as a
        /// nullable date; update them together.
        /// </summary>
        public ObservableProperty<string> HolidayUntil { get; protected set; }
        public ObservableProperty<bool> IsZoneOffComputed { get; protected set; }
        public ObservableProperty<eNotificationType> NotificationType { get; protected set; }
        /// <summary>
        /// The value is nullable, and IsOutsideTemperatureVisible is a separate flag, so visibility
        /// is not derived from the null check by this declaration.
        /// </summary>
        public ObservableProperty<double?> OutsideTemperature { get; protected set; }
        public ObservableProperty<eWeather> Weather { get; protected set; }
        public ObservableProperty<bool> IsOutsideTemperatureVisible { get; protected set; }
        public ObservableProperty<bool> IsWeatherVisible { get; protected set; }


        public ObservableProperty<DateTime?> HolidayUntilAsDate { get; protected set; }
        /// <summary>
        /// The eMeasurementSystem name comes from the using alias, so it always means the Entities
        /// type, whatever the imported namespaces contain.
        /// </summary>
        public ObservableProperty<eMeasurementSystem> MeasurementSystem { get; protected set; }
        public ObservableProperty<eProgramIconType> ProgramIconType { get; protected set; }


        public ObservableProperty<bool> HeatRequest { get; protected set; }
        public ObservableProperty<DateTime?> CurrentTimeProgSliceUntil { get; protected set; }
        public ObservableProperty<decimal> CurrentTimeProgSliceTemperature { get; protected set; }
        public ObservableProperty<bool> IsFirstOfMonthReport { get; protected set; }
        public ObservableProperty<string> MonthReport { get; protected set; }
        public ObservableProperty<bool> IsEco { get; protected set; }
        public ObservableProperty<Deroga> ProposedZoneDeroga { get; protected set; }
        public ObservableProperty<BusError> NotBlockingError { get; protected set; }
        public ObservableProperty<bool> CanShowEcoIcon { get; protected set; }

        public ObservableProperty<TimeSpan> RemoteControlRemainingTime { get; protected set; }
        public ObservableProperty<bool> RemoteControlPending { get; protected set; }
        public ObservableProperty<bool> RemoteControlActiveVisible { get; protected set; }

        /// <summary>
        /// These two use ObservablePropertyEx rather than ObservableProperty, so code written
        /// against one wrapper type does not automatically apply to them.
        /// </summary>
        public ObservablePropertyEx<bool> IsZoneFireplace { get; protected set; }
        public ObservablePropertyEx<DateTime?> FireplaceUntil { get; protected set; }

        public ObservableProperty<bool> AnyBlockingError { get; protected set; }
        public ObservableProperty<bool> ZoneOffOrAnyBlockingError { get; protected set; }
        public ObservableProperty<bool> StepButtonsVisible { get; protected set; }
        public ObservableProperty<bool> BmsActive { get; protected set; }
        public ObservableProperty<bool> KnobHandlerEnabled { get; protected set; }

        public ObservableProperty<string> UnitLabelComputed { get; protected set; }
        public ObservableProperty<string> RangeTempLabelComputed { get; protected set; }
        public ObservableProperty<FanFlameIconEnum> FanFlameIcon { get; protected set; }

        public ObservableProperty<bool> HasBoiler { get; protected set; }
        public ObservableProperty<bool> CascadeSys { get; protected set; }
        public ObservableProperty<bool> HybridSys { get; protected set; }
        public ObservableProperty<bool> HpSys { get; protected set; }
        public ObservableProperty<bool> HpCascadeSys { get; protected set; }
        public ObservableProperty<bool> IsFlameOn { get; protected set; }
        public ObservableProperty<bool> IsHeatingPumpOn { get; protected set; }
        public ObservableProperty<ePlantMode> PlantMode { get; protected set; }

        public ObservableProperty<bool> PreHeatingSupported { get; protected set; }
        public ObservableProperty<bool> PreHeatingEnabled { get; protected set; }
        public ObservableProperty<bool> PreHeatingRunning { get; protected set; }
        /// <summary>
        /// Unlike the other date properties this one is not nullable, so it cannot express the
        /// absence of a time with null.
        /// </summary>
        public ObservableProperty<DateTime> NextComfortTime { get; protected set; }
        public ObservableProperty<bool> PreHeatingNotification { get; protected set; }

        public ObservableProperty<bool> HasLowPressurePrediction { get; protected set; }
        public ObservableProperty<bool> ShowVirtZoneBottomSheetNotification { get; protected set; }
        public ObservableProperty<bool> DhwProgSupported { get; protected set; }
        public ObservableProperty<BrineNex.Mobile.Entities.Zone> FirstZone { get; protected set; }

        public ObservableProperty<bool> ZigbeeActive { get; protected set; }

        #endregion

        #region Commands

        /// <summary>
        /// The percentage parameter is a double, while KnobPercentage holds a decimal.
        /// </summary>
        public IMvvmCommand<double> SetTempByPercentage { get; protected set; }
        public IMvvmCommand SetZoneProgram { get; protected set; }
        public IMvvmCommand SetZoneManual { get; protected set; }
        public IMvvmCommand SetZoneOff { get; protected set; }
        /// <summary>
        /// The integer argument has the same type as m_zoneNum.
        /// </summary>
        public IMvvmCommand<int> ChangeZone { get; protected set; }
        public IMvvmCommand<eOperMode> SetOperativeMode { get; protected set; }
        public IMvvmCommand<DateTime> SetHoliday { get; protected set; }
        public IMvvmCommand DeleteDeroga { get; protected set; }
        public IMvvmCommand DeleteFireplace { get; protected set; }
        public IMvvmCommand DeleteHoliday { get; protected set; }
        public IMvvmCommand<TimeSpan> SetDeroga { get; protected set; }
        public IMvvmCommand<TimeSpan> SetFireplace { get; protected set; }
        public IMvvmCommand Reload { get; protected set; }
        public IMvvmCommand NextStep { get; protected set; }
        public IMvvmCommand PrevStep { get; protected set; }

        #endregion

        /// <summary>
        /// Starts false, so a new instance is not in tutorial mode until the class sets it, for
        /// example through the ITutorialLifeCycle it implements.
        /// </summary>
        private bool m_tutorialMode = false;
        /// <summary>
        /// Starts false, so the knob is not marked as changed when the instance is created.
        /// </summary>
        private bool m_knobDirty = false;
        /// <summary>
        /// Zone numbers are plain ints with no range checks in these declarations.
        /// </summary>
        private int m_zoneNum;
        /// <summary>
        /// Kept apart from m_zoneNum, so the two numbers can differ once the current zone changes.
        /// </summary>
        private int m_first_zoneNum;
        /// <summary>
        /// No initializer, so this stays null until a strategy is assigned, and any call through it
        /// before then throws a NullReferenceException.
        /// </summary>
        private IPercToTempStrategy m_percToTempStrategy;
        private int i = 0;

        /// <summary>
        /// Starts null until a gateway id is assigned, so code reading it must allow for the null
        /// case.
        /// </summary>
        private string m_CurrentGatewayId = null;
        #endregion
    }
}
