/*
 * Registers the home view model's bindable state and its view commands with its base class, one
 * call per member. Each _AddObservable or _AddCommand call passes the same instance, a getter
 * lambda, a setter lambda that assigns back through the property, and the member's name as a
 * string. The method has no branches or conditions, so every member listed is registered each time
 * it runs. Observables and commands share one pattern and differ only in which base method
 * receives them.
 */
using UtilsLite.Patterns.Mvvm;
using UtilsLite.Net;
using UtilsLite;
using UtilsLite.Extensions;

using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Infrastructure;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        #region Constructor and Dispose

        /// <summary>
        /// Overrides a protected base hook and holds nothing but registration calls. A bindable
        /// property or command that does not appear here is never passed to _AddObservable or
        /// _AddCommand by this method.
        /// </summary>
        protected override void _DoInitObservables()
        {
            // The trailing string repeats the property name by hand instead of using nameof. When
            // a property is renamed, the literal must be changed too, or the text passed to the
            // base class will no longer match the property the lambdas touch.
            this._AddObservable(this, x => x.UserMessage, (self, val) => self.UserMessage = val, "UserMessage");
            // The getter and the setter in each call must name the same property. A mismatched
            // pair would read one member and write another, and the compiler accepts it as long as
            // the types agree.
            this._AddObservable(this, x => x.HomeKnobHandlerState, (self, val) => self.HomeKnobHandlerState = val, "HomeKnobHandlerState");
            this._AddObservable(this, x => x.IsLoading, (self, val) => self.IsLoading = val, "IsLoading");
            this._AddObservable(this, x => x.IsOn, (self, val) => self.IsOn = val, "IsOn");
            this._AddObservable(this, x => x.IsSummer, (self, val) => self.IsSummer = val, "IsSummer");
            this._AddObservable(this, x => x.IsHoliday, (self, val) => self.IsHoliday = val, "IsHoliday");
            this._AddObservable(this, x => x.IsZoneManual, (self, val) => self.IsZoneManual = val, "IsZoneManual");
            this._AddObservable(this, x => x.IsZoneProgram, (self, val) => self.IsZoneProgram = val, "IsZoneProgram");
            this._AddObservable(this, x => x.IsZoneProgramSmart, (self, val) => self.IsZoneProgramSmart = val, "IsZoneProgramSmart");
            this._AddObservable(this, x => x.IsZoneOff, (self, val) => self.IsZoneOff = val, "IsZoneOff");
            this._AddObservable(this, x => x.IsZoneDeroga, (self, val) => self.IsZoneDeroga = val, "IsZoneDeroga");
            // The measured, desired, range and step temperatures are registered as four
            // independent observables. Nothing in this method ties one to another, so any relation
            // between them lives in the properties themselves.
            this._AddObservable(this, x => x.MeasuredTemp, (self, val) => self.MeasuredTemp = val, "MeasuredTemp");
            this._AddObservable(this, x => x.DesiredTemp, (self, val) => self.DesiredTemp = val, "DesiredTemp");
            this._AddObservable(this, x => x.RangeTemp, (self, val) => self.RangeTemp = val, "RangeTemp");
            this._AddObservable(this, x => x.StepTemp, (self, val) => self.StepTemp = val, "StepTemp");
            this._AddObservable(this, x => x.KnobEnabled, (self, val) => self.KnobEnabled = val, "KnobEnabled");
            this._AddObservable(this, x => x.KnobHandlerEnabled, (self, val) => self.KnobHandlerEnabled = val, "KnobHandlerEnabled");
            // The knob's percentage and its value both get their own observable. The class
            // declares IPercToTempStrategyContext, but this method only registers the two
            // properties and performs no conversion between them.
            this._AddObservable(this, x => x.KnobPercentage, (self, val) => self.KnobPercentage = val, "KnobPercentage");
            this._AddObservable(this, x => x.KnobValue, (self, val) => self.KnobValue = val, "KnobValue");
            this._AddObservable(this, x => x.UnitLabel, (self, val) => self.UnitLabel = val, "UnitLabel");
            this._AddObservable(this, x => x.OperativeMode, (self, val) => self.OperativeMode = val, "OperativeMode");
            this._AddObservable(this, x => x.ShowZoneModeButtons, (self, val) => self.ShowZoneModeButtons = val, "ShowZoneModeButtons");
            // The deroga end is registered twice, as a raw value and as display text, with
            // separate setters. Code that updates one of them has to keep the other in step
            // itself.
            this._AddObservable(this, x => x.ZoneDerogaUntilAsText, (self, val) => self.ZoneDerogaUntilAsText = val, "ZoneDerogaUntilAsText");
            this._AddObservable(this, x => x.ZoneDerogaUntil, (self, val) => self.ZoneDerogaUntil = val, "ZoneDerogaUntil");
            this._AddObservable(this, x => x.ZoneDerogaTemperature, (self, val) => self.ZoneDerogaTemperature = val, "ZoneDerogaTemperature");
            this._AddObservable(this, x => x.HolidayUntil, (self, val) => self.HolidayUntil = val, "HolidayUntil");
            // Members whose names end in Computed, such as this one, still get a setter lambda
            // like any plain property. Here they are registered as assignable values, not as
            // derived ones.
            this._AddObservable(this, x => x.IsZoneOffComputed, (self, val) => self.IsZoneOffComputed = val, "IsZoneOffComputed");
            this._AddObservable(this, x => x.NotificationType, (self, val) => self.NotificationType = val, "NotificationType");
            this._AddObservable(this, x => x.OutsideTemperature, (self, val) => self.OutsideTemperature = val, "OutsideTemperature");
            this._AddObservable(this, x => x.Weather, (self, val) => self.Weather = val, "Weather");
            this._AddObservable(this, x => x.IsOutsideTemperatureVisible, (self, val) => self.IsOutsideTemperatureVisible = val, "IsOutsideTemperatureVisible");
            this._AddObservable(this, x => x.IsWeatherVisible, (self, val) => self.IsWeatherVisible = val, "IsWeatherVisible");
            // HolidayUntil, registered earlier, and HolidayUntilAsDate below are distinct
            // observables with separate setters. As with the deroga pair, this method does not
            // link the two.
            this._AddObservable(this, x => x.HolidayUntilAsDate, (self, val) => self.HolidayUntilAsDate = val, "HolidayUntilAsDate");
            this._AddObservable(this, x => x.MeasurementSystem, (self, val) => self.MeasurementSystem = val, "MeasurementSystem");
            this._AddObservable(this, x => x.ProgramIconType, (self, val) => self.ProgramIconType = val, "ProgramIconType");
            this._AddObservable(this, x => x.HeatRequest, (self, val) => self.HeatRequest = val, "HeatRequest");
            this._AddObservable(this, x => x.CurrentTimeProgSliceUntil, (self, val) => self.CurrentTimeProgSliceUntil = val, "CurrentTimeProgSliceUntil");
            this._AddObservable(this, x => x.CurrentTimeProgSliceTemperature, (self, val) => self.CurrentTimeProgSliceTemperature = val, "CurrentTimeProgSliceTemperature");
            this._AddObservable(this, x => x.IsFirstOfMonthReport, (self, val) => self.IsFirstOfMonthReport = val, "IsFirstOfMonthReport");
            this._AddObservable(this, x => x.MonthReport, (self, val) => self.MonthReport = val, "MonthReport");
            this._AddObservable(this, x => x.IsEco, (self, val) => self.IsEco = val, "IsEco");
            this._AddObservable(this, x => ProposedZoneDeroga, (self, val) => self.ProposedZoneDeroga = val, "ProposedZoneDeroga");
            this._AddObservable(this, x => NotBlockingError, (self, val) => self.NotBlockingError = val, "NotBlockingError");
            this._AddObservable(this, x => CanShowEcoIcon, (self, val) => self.CanShowEcoIcon = val, "CanShowEcoIcon");

            // The remote-control members are registered together. As with the other groups in this
            // method, their order carries no dependency visible in this code.
            this._AddObservable(this, x => x.RemoteControlRemainingTime, (self, val) => self.RemoteControlRemainingTime = val, "RemoteControlRemainingTime");
            this._AddObservable(this, x => x.RemoteControlActiveVisible, (self, val) => self.RemoteControlActiveVisible = val, "RemoteControlActiveVisible");
            this._AddObservable(this, x => x.RemoteControlPending, (self, val) => self.RemoteControlPending = val, "RemoteControlPending");
            this._AddObservable(this, x => x.FireplaceUntil, (self, val) => self.FireplaceUntil = val, "FireplaceUntil");
            this._AddObservable(this, x => x.IsZoneFireplace, (self, val) => self.IsZoneFireplace = val, "IsZoneFireplace");

            // AnyBlockingError and ZoneOffOrAnyBlockingError are registered next to each other as
            // two separate entries. Registering the second does not derive it from the first or
            // from IsZoneOff.
            this._AddObservable(this, x => x.AnyBlockingError, (self, val) => self.AnyBlockingError = val, "AnyBlockingError");
            this._AddObservable(this, x => x.ZoneOffOrAnyBlockingError, (self, val) => self.ZoneOffOrAnyBlockingError = val, "ZoneOffOrAnyBlockingError");

            //RESTYLING 2024
            this._AddObservable(this, x => x.StepButtonsVisible, (self, val) => self.StepButtonsVisible = val, "StepButtonsVisible");
            // Label members are registered alongside the plain UnitLabel and RangeTemp entries.
            // Each has its own getter and setter, so views can bind to either form.
            this._AddObservable(this, x => x.RangeTempLabelComputed, (self, val) => self.RangeTempLabelComputed = val, "RangeTempLabelComputed");
            this._AddObservable(this, x => x.UnitLabelComputed, (self, val) => self.UnitLabelComputed = val, "UnitLabelComputed");

            //BMS
            this._AddObservable(this, x => x.BmsActive, (self, val) => self.BmsActive = val, "BmsActive");

            //NON CONTIGUOUS CLIMATE AREAS
            this._AddObservable(this, x => x.HasBoiler, (self, val) => self.HasBoiler = val, "HasBoiler");
            // The plant-type flags, from HasBoiler through HpCascadeSys, each sit in their own
            // commented group. They are still ordinary observable registrations, with nothing in
            // this method making them mutually exclusive.
            this._AddObservable(this, x => x.HybridSys, (self, val) => self.HybridSys = val, "HybridSys");

            //CASCADE
            this._AddObservable(this, x => x.CascadeSys, (self, val) => self.CascadeSys = val, "CascadeSys");

            //HEAT PUMP
            this._AddObservable(this, x => x.HpSys, (self, val) => self.HpSys = val, "HpSys");

            //HEAT PUMP MASTER-SLAVE      
            this._AddObservable(this, x => x.HpCascadeSys, (self, val) => self.HpCascadeSys = val, "HpCascadeSys");

            // The flame and heating-pump state flags follow the plant-type groups and use the same
            // getter and setter pattern.
            this._AddObservable(this, x => x.IsFlameOn, (self, val) => self.IsFlameOn = val, "IsFlameOn");
            this._AddObservable(this, x => x.IsHeatingPumpOn, (self, val) => self.IsHeatingPumpOn = val, "IsHeatingPumpOn");

            this._AddObservable(this, x => x.PlantMode, (self, val) => self.PlantMode = val, "PlantMode");
            // PlantMode and FanFlameIcon are registered as separate entries, so this method does
            // not compute the icon from the mode.
            this._AddObservable(this, x => x.FanFlameIcon, (self, val) => self.FanFlameIcon = val, "FanFlameIcon");

            // The pre-heating members are five independent observables: supported, enabled,
            // running, next comfort time and notification. No ordering or condition among them is
            // enforced here.
            this._AddObservable(this, x => x.PreHeatingSupported, (self, val) => self.PreHeatingSupported = val, "PreHeatingSupported");
            this._AddObservable(this, x => x.PreHeatingEnabled, (self, val) => self.PreHeatingEnabled = val, "PreHeatingEnabled");
            this._AddObservable(this, x => x.PreHeatingRunning, (self, val) => self.PreHeatingRunning = val, "PreHeatingRunning");
            this._AddObservable(this, x => x.NextComfortTime, (self, val) => self.NextComfortTime = val, "NextComfortTime");
            this._AddObservable(this, x => x.PreHeatingNotification, (self, val) => self.PreHeatingNotification = val, "PreHeatingNotification");

            // Registered on its own, with the same getter and setter pattern as the flags above.
            this._AddObservable(this, x => x.HasLowPressurePrediction, (self, val) => self.HasLowPressurePrediction = val, "HasLowPressurePrediction");

            this._AddObservable(this, x => x.ShowVirtZoneBottomSheetNotification, (self, val) => self.ShowVirtZoneBottomSheetNotification = val, "ShowVirtZoneBottomSheetNotification");

            this._AddObservable(this, x => x.DhwProgSupported, (self, val) => self.DhwProgSupported = val, "DhwProgSupported");
            // FirstZone is the last state entry before the command block. Every entry from here
            // through PrevStep goes to _AddCommand instead of _AddObservable.
            this._AddObservable(this, x => x.FirstZone, (self, val) => self.FirstZone = val, "FirstZone");

            //COMMANDS FROM THE VIEW
            this._AddCommand(this, x => x.SetTempByPercentage, (self, val) => self.SetTempByPercentage = val, "SetTempByPercentage");
            // Commands use the same getter, setter and name-string shape as observables, so the
            // same rename rule for the literal applies here.
            this._AddCommand(this, x => x.SetZoneProgram, (self, val) => self.SetZoneProgram = val, "SetZoneProgram");
            this._AddCommand(this, x => x.SetZoneManual, (self, val) => self.SetZoneManual = val, "SetZoneManual");
            this._AddCommand(this, x => x.SetZoneOff, (self, val) => self.SetZoneOff = val, "SetZoneOff");
            this._AddCommand(this, x => x.ChangeZone, (self, val) => self.ChangeZone = val, "ChangeZone");
            this._AddCommand(this, x => x.SetOperativeMode, (self, val) => self.SetOperativeMode = val, "SetOperativeMode");
            this._AddCommand(this, x => x.SetHoliday, (self, val) => self.SetHoliday = val, "SetHoliday");
            // Deleting a deroga and deleting a holiday are separate commands. They sit next to the
            // setters for the zone and operative modes but are registered independently of them.
            this._AddCommand(this, x => x.DeleteDeroga, (self, val) => self.DeleteDeroga = val, "DeleteDeroga");
            this._AddCommand(this, x => x.DeleteHoliday, (self, val) => self.DeleteHoliday = val, "DeleteHoliday");

            // SetDeroga is registered after the delete commands, next to the fireplace set and
            // delete pair. Position in this list has no effect within this method.
            this._AddCommand(this, x => x.SetDeroga, (self, val) => self.SetDeroga = val, "SetDeroga");
            this._AddCommand(this, x => x.SetFireplace, (self, val) => self.SetFireplace = val, "SetFireplace");
            this._AddCommand(this, x => x.DeleteFireplace, (self, val) => self.DeleteFireplace = val, "DeleteFireplace");

            // Reload goes through the same _AddCommand call as the zone and mode commands, so this
            // method gives it no special handling.
            this._AddCommand(this, x => x.Reload, (self, val) => self.Reload = val, "Reload");

            //TUTORIALS
            this._AddCommand(this, x => x.NextStep, (self, val) => self.NextStep = val, "NextStep");
            // The tutorial step commands are registered like the other commands. The class also
            // declares ITutorialLifeCycle, which this method does not call into.
            this._AddCommand(this, x => x.PrevStep, (self, val) => self.PrevStep = val, "PrevStep");

            //ZIGBEE
            this._AddObservable(this, x => x.ZigbeeActive, (self, val) => self.ZigbeeActive = val, "ZigbeeActive");
        }

        #endregion
    }
}
