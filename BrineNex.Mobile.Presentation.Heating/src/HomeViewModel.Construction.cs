/*
 * Sets up the heating home screen view model for one zone, numbered 1 to 6. The constructor checks
 * the zone number, hooks the two event suppressors and the IsActive observable to their handlers,
 * and stores the zone. It then declares computed properties and commands through VwModelHelper
 * fluent chains, each listing the properties whose changes trigger a new evaluation. Several
 * computed values feed others: KnobEnabled feeds FanFlameIcon, KnobHandlerEnabled and
 * StepButtonsVisible, and StepButtonsVisible feeds both label properties. _SetStrategy runs last,
 * after every chain is registered.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

using BrineNex.Common.UnitOfMeasures;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
	{
        #region Fields

        public readonly Injectable<IDataItemService> 				DataItemService 	= new Injectable<IDataItemService>();
        public readonly Injectable<IVirtualZonesHelper> 			VirtualZonesHelper	= new Injectable<IVirtualZonesHelper>();
        public readonly Injectable<AppState> 						AppState		 	= new Injectable<AppState>();
        public readonly Injectable<IAppSettings>                    AppSettings         = new Injectable<IAppSettings>();
        public readonly Injectable<IPlantService>                   PlantService        = new Injectable<IPlantService>();

	    /// <summary>
	    /// Both suppressors are built with a 500 millisecond window, one for database events and
	    /// one for knob events carrying a decimal; the constructor attaches their Survived events
	    /// to handlers.
	    /// </summary>
	    private readonly RepeatedEventSuppressor<Null, EventArgs>		    	m_dbEventSuppressor		   = new RepeatedEventSuppressor<Null, EventArgs>(millisecs: 500);
        private readonly RepeatedEventSuppressor<Null, EventArgs<decimal>>   	m_knobEventSuppressor	= new RepeatedEventSuppressor<Null, EventArgs<decimal>>(millisecs: 500);

	    #endregion

        #region Constructors

	    public HomeViewModel(int zoneNum) : base(false)
        {
            // Zone numbers outside 1..6 fail this precondition, for example 0 or 7; the string is
            // the check's identifier.
            Check.That<PreCondition>().WithId("191002163333").IsTrue(zoneNum >= 1 && zoneNum <= 6);

	        m_dbEventSuppressor.Survived	   += this._Handle_DbEventSuppressor_Survived;
            m_knobEventSuppressor.Survived     += this._Handle_KnobEventSuppressor_Survived;

            m_zoneNum = zoneNum;

	        // IsActive is a field initializer in the other partial part, and C# runs field
	        // initializers before the constructor body, so it already exists here.
	        IsActive.Changed		+= this._OnIsActiveChanged;

            // FanFlameIcon is produced by _FanFlameIconMode from seven inputs; KnobEnabled, one of
            // them, is itself computed by the next chain, so knob changes ripple into the icon.
            VwModelHelper.Compute(this, m => m.FanFlameIcon)
                .DependsOn(m => m.IsFlameOn)
                .DependsOn(m => m.IsHeatingPumpOn)
                .DependsOn(m => m.PlantMode)
                .DependsOn(m => m.HasBoiler)
                .DependsOn(m => m.CascadeSys)
                .DependsOn(m => m.HybridSys)
                .DependsOn(m => m.KnobEnabled)
                .Apply(_FanFlameIconMode)
                .Evaluate();

            // KnobEnabled is decided by _IsKnobEnabled from season, power, holiday, zone-off,
            // blocking error, fireplace and remote-control state.
            VwModelHelper.Compute(this, m => m.KnobEnabled)
                .DependsOn(m => m.IsSummer)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsHoliday)
                .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.AnyBlockingError)
                .DependsOn(m => m.IsZoneFireplace)
                .DependsOn(m => m.RemoteControlActiveVisible)
                .DependsOn(m => m.RemoteControlPending)
                .Apply(_IsKnobEnabled)
                .Evaluate();

            // The non-short-circuit | reads both flags but gives the same result as ||: for
            // example AnyBlockingError false and IsZoneOff true gives true.
            VwModelHelper.Compute(this, m => m.ZoneOffOrAnyBlockingError)
                .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.AnyBlockingError)
                .Apply(m => m.AnyBlockingError | m.IsZoneOff)
                .Evaluate();

            // Unlike the chains above, this one does not call Evaluate(); the result is false
            // whenever BMS is active, even if the knob is enabled.
            VwModelHelper.Compute(this, m => m.KnobHandlerEnabled)
                .DependsOn(m => m.KnobEnabled)
                .DependsOn(m => m.BmsActive)
                .Apply(m => m.KnobEnabled && !m.BmsActive);

            // Mode buttons show only when the plant is on and not in holiday, summer or BMS mode.
            VwModelHelper.Compute(this, m => m.ShowZoneModeButtons)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsHoliday)
                .DependsOn(m => m.IsSummer)
                .DependsOn(m => m.BmsActive)
                .Apply(m => m.IsOn && !m.IsHoliday && !m.IsSummer && !m.BmsActive);

            // IsZoneOff counts here only while the plant is on and not on holiday, so IsOn false
            // with IsZoneOff true gives false.
            VwModelHelper.Compute(this, m => m.IsZoneOffComputed)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsHoliday)
                .DependsOn(m => m.IsZoneOff)
                .Apply(m => m.IsOn && !m.IsHoliday && m.IsZoneOff);

	        // _NotificationType picks one notification from these inputs; DeleteDeroga and
	        // DeleteHoliday are enabled from the value it produces.
	        VwModelHelper.Compute(this, m => m.NotificationType)
	            .DependsOn(m => m.IsOn)
	            .DependsOn(m => m.IsHoliday)
	            .DependsOn(m => m.IsSummer)
	            .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.IsZoneProgram)
	            .DependsOn(m => m.IsZoneManual)
	            .DependsOn(m => m.IsZoneDeroga)
                .DependsOn(m => m.IsZoneProgramSmart)
	            .DependsOn(m => m.IsFirstOfMonthReport)
                .DependsOn(m => m.NotBlockingError)
                .DependsOn(m => m.IsZoneFireplace)
                .DependsOn(m => m.BmsActive)
                .DependsOn(m => RemoteControlPending)
                .DependsOn(m => RemoteControlActiveVisible)
                .DependsOn(m => m.PreHeatingNotification)
                .DependsOn(m => m.HasLowPressurePrediction)
                .DependsOn(m => m.ShowVirtZoneBottomSheetNotification)
                .Apply(_NotificationType);

            // The program icon is chosen by _ProgramIconType from power state and the zone's
            // current mode flags.
            VwModelHelper.Compute(this, m => m.ProgramIconType)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsZoneProgram)
                .DependsOn(m => m.IsZoneManual)
                .DependsOn(m => m.IsZoneDeroga)
                .DependsOn(m => m.IsZoneProgramSmart)
                .DependsOn(m => m.IsZoneFireplace)
                .Apply(_ProgramIconType);

            // The temperature shows only when it is non-null and its ValueOrDefault lies within
            // the configured OutsideTempRange.
            VwModelHelper.Compute(this, m => m.IsOutsideTemperatureVisible)
                .DependsOn(m => m.OutsideTemperature)
                .Apply(m => m.OutsideTemperature != null && AppSettings.@_.OutsideTempRange.Contains(m.OutsideTemperature.Value.ValueOrDefault()))
                .Evaluate();

            // Weather must pass IsValid() and also differ from Unavailable to be shown.
            VwModelHelper.Compute(this, m => m.IsWeatherVisible)
                .DependsOn(m => m.Weather)
                .Apply(m => m.Weather.Value.IsValid() && m.Weather != eWeather.Unavailable)
                .Evaluate();

	        // The target is the IsVisible member of IsZoneFireplace, so visibility is computed
	        // separately from the fireplace state itself.
	        VwModelHelper.Compute(this, m => m.IsZoneFireplace.IsVisible)
	            .DependsOn(m => m.IsOn)
	            .DependsOn(m => m.IsHoliday)
	            .DependsOn(m => m.OperativeMode)
                .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.IsSummer)
                .DependsOn(m => m.AnyBlockingError)
                .Apply(_FireplaceVisible);

            // Step buttons need the knob handler in Arrow state, an enabled knob and BMS inactive.
            VwModelHelper.Compute(this, m => m.StepButtonsVisible)
                .DependsOn(m => m.HomeKnobHandlerState)
                .DependsOn(m => m.KnobEnabled)
                .DependsOn(m => m.BmsActive)
                .Apply(m => m.HomeKnobHandlerState == KnobHandlerState.Arrow && m.KnobEnabled && !BmsActive)
                ;

            // _SetLeftTextOnHomeKnobHandler builds the left label; since StepButtonsVisible is a
            // dependency, a change in knob state updates this label as well.
            VwModelHelper.Compute(this, m => m.UnitLabelComputed)
                .DependsOn(m => m.RangeTemp)
                .DependsOn(m => m.UnitLabel)
                .DependsOn(m => m.StepButtonsVisible)
                .DependsOn(m => m.BmsActive)
                .DependsOn(m => m.HomeKnobHandlerState)
                .Apply(_SetLeftTextOnHomeKnobHandler)
                ;

            // With the step buttons hidden and BMS inactive, an upper bound of 30 gives "30°"; in
            // any other case the label is empty.
            VwModelHelper.Compute(this, m => m.RangeTempLabelComputed)
                .DependsOn(m => m.RangeTemp)
                .DependsOn(m => m.StepButtonsVisible)
                .DependsOn(m => m.BmsActive)
                .Apply(m => (!m.StepButtonsVisible && !m.BmsActive) ? m.RangeTemp.Value.UpperBound + "°" : "");

            // All three pre-heating flags must be true; this result is also an input of
            // NotificationType.
            VwModelHelper.Compute(this, m => m.PreHeatingNotification)
                .DependsOn(x => x.PreHeatingSupported)
                .DependsOn(x => x.PreHeatingEnabled)
                .DependsOn(x => x.PreHeatingRunning)
                .Apply(x => x.PreHeatingSupported && x.PreHeatingRunning && x.PreHeatingEnabled);

            // RangeTemp is listed as a dependency, but only KnobEnabled decides whether the
            // command can run.
            VwModelHelper.Command(this, m => m.SetTempByPercentage)
                .DependsOn(m => m.KnobEnabled)
                .DependsOn(m => m.RangeTemp)
                .Enabled(m => m.KnobEnabled)
                .Execute(_SetTempByPercentage);

            // Turning the zone off is offered only when the plant is on, not on holiday, and the
            // zone is not already off.
            VwModelHelper.Command(this, m => m.SetZoneOff)
                .DependsOn(m => m.IsZoneOff)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsHoliday)
                .Enabled(m => m.IsOn && !m.IsHoliday && !m.IsZoneOff)
                .Execute(_SetZoneOff);

            VwModelHelper.Command(this, m => m.SetZoneManual)
                .DependsOn(m => m.IsZoneManual)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsHoliday)
                .Enabled(m => m.IsOn && !m.IsHoliday && !m.IsZoneManual)
                .Execute(_SetZoneManual);

            // Since && binds tighter than ||, the command is enabled when on and not on holiday,
            // and either no program mode is active or fireplace is active; for example
            // IsZoneProgram true with IsZoneFireplace true is enabled.
            VwModelHelper.Command(this, m => m.SetZoneProgram)
                .DependsOn(m => m.IsZoneProgram)
                .DependsOn(m => m.IsZoneProgramSmart)
                .DependsOn(m => m.IsZoneFireplace)
                .DependsOn(m => m.IsOn)
                .DependsOn(m => m.IsHoliday)
                .Enabled(m => m.IsOn && !m.IsHoliday && (!m.IsZoneProgram && !m.IsZoneProgramSmart || m.IsZoneFireplace))
                .Execute(_SetZoneProgram);

            // The two delete commands follow NotificationType, so each is usable only while its
            // own notification is the one shown.
            VwModelHelper.Command(this, m => m.DeleteDeroga)
                .DependsOn(m => m.NotificationType)
                .Enabled(m => m.NotificationType == eNotificationType.Deroga)
                .Execute(_DeleteDeroga);

            VwModelHelper.Command(this, m => m.DeleteHoliday)
                .DependsOn(m => m.NotificationType)
                .Enabled(m => m.NotificationType == eNotificationType.Holiday)
                .Execute(_DeleteHoliday);

            // The remaining commands have no enable condition and always accept execution.
            VwModelHelper.Command(this, x => x.ChangeZone)
                .AlwaysEnabled()
                .Execute(_ChangeZone);

            VwModelHelper.Command(this, x => x.SetOperativeMode)
                .AlwaysEnabled()
                .Execute(_SetOperativeMode);

            VwModelHelper.Command(this, x => x.SetHoliday)
                .AlwaysEnabled()
                .Execute(_SetHoliday);

            VwModelHelper.Command(this, x => x.SetDeroga)
                .AlwaysEnabled()
                .Execute(_SetDeroga);

            VwModelHelper.Command(this, x => x.SetFireplace)
                .AlwaysEnabled()
                .Execute(_SetFireplace);

            VwModelHelper.Command(this, x => x.DeleteFireplace)
                .AlwaysEnabled()
                .Execute(_DeleteFireplace);

            VwModelHelper.Command(this, x => x.Reload)
                .AlwaysEnabled()
                .Execute(_Reload);

            VwModelHelper.Command(this, x => x.NextStep)
                .AlwaysEnabled()
                .Execute(_NextStep);

            VwModelHelper.Command(this, x => x.PrevStep)
                .AlwaysEnabled()
                .Execute(_PrevStep);
	        
            // Runs after all computed properties and commands have been registered.
            _SetStrategy();
		}

		#endregion
    }

    public partial class HomeViewModel
    {
        /// <summary>
        /// Starts false; its Changed event is handled by _OnIsActiveChanged, which the constructor
        /// attaches.
        /// </summary>
        public readonly Observable<bool> IsActive = new Observable<bool>(initialValue: false);    
    }
}
