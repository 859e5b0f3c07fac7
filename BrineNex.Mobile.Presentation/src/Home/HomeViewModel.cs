/*
 * Builds the state of the home screen for the current gateway and zone, and decides which home
 * commands may run. The constructor registers one HomeCommand2 per supported command id, each
 * given the shared operation queue and a lambda that builds an async operation from the call's
 * arguments. Refresh reads plant, zone, feature, error and time-program records from the database.
 * It derives the display properties in a fixed order in which later rules override earlier ones,
 * and ends by enabling or disabling the registered commands. The properties hold their type
 * defaults until a Refresh gets past its early returns.
 */
using BrineNex.Common.TimeProg;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using System;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation.Home
{
    /// <summary>
    /// Command ids for the home screen, with explicit values; the constructor registers only ids 1
    /// to 13, so ids 14 and up have no command in this view model.
    /// </summary>
    public enum eHomeCmdId
    {
        SetHoliday = 1,
        SetWinter = 2,
        SetSummer = 3,
        TurnOff = 4,
        SetDeroga = 5,
        ToggleAutomaticThermoregulation = 6,
        SetDhwTemperature = 7,
        SetChTemperature = 8,
        SetZoneManual = 9,
        SetZoneAutomatic = 10,
        ResetHoliday = 11,
        SetCooling = 12,
        SetHeatingOnly = 13,
        ChangeAutomaticFunction = 14,
        ChangeChOrCoolingTemperature = 15,
        ChangeDhwTemperature = 16,
        ChangeHoliday = 17,
        ChangePlantModeToAutomatic = 18,
        ChangePlantModeToMid = 19,
        ChangePlantModeToOFF = 20,
        ChangePlantModeToSummer = 21,
        ChangePlantModeToWinter = 22,
        DisableHoliday = 23,
    }

    /// <summary>
    /// Button-group states for the zone mode; Manual, Deroga and Off take the implicit values 2, 3
    /// and 4, and Refresh only ever sets Automatic, Manual, Deroga or Off.
    /// </summary>
    public enum eZoneModeBtnGroupValue
    {
        Automatic = 1,
        Manual,
        Deroga,
        Off,
        Auto = 5,
        Derogation = 6,
        None = 7,
        Timeprog = 8,
        Turning = 9,
    }

    /// <summary>
    /// Read-only view of the values Refresh computes, alongside the command registry inherited from
    /// IViewModel.
    /// </summary>
    public interface IHomeViewModel : IViewModel<eHomeCmdId>
    {
        bool WriteAccess { get; }
        OptionVariable<ePlantMode> PlantMode { get; }
        eZoneModeBtnGroupValue ZoneMode { get; }
        bool DerogaEnabled { get; }
        bool HolidayEnabled { get; }
        DateTime HolidayExpiresOn { get; }
        DateTime DerogaExpiresOn { get; }
        bool OutsideTemperatureVisible { get; }
        double OutsideTemperature { get; }
        bool ChOrCoolingSectionEnabled { get; }
        bool DhwSectionEnabled { get; }
        double ChOrCoolingRoomTemperature { get; }
        double? ChOrCoolingDesiredTemperature { get; }
        double DhwDesiredTemperature { get; }
        double? DhwStorageTemperature { get; }

        bool AutomaticThermoregulation { get; }
        bool AnyBlockingError { get; }

        bool AnimateChOrCoolingTemperatureIndicator { get; }

        bool IsWorkingFlame { get; }

        bool IsMultiZone { get; }

        bool IsMultiPlant { get; }

        bool DhwDisabled { get; }

        bool CoolingMode { get; }

        bool BoostEnabled { get; }

        bool QuietModeEnabled { get; }
    }

    public class HomeViewModel : ViewModelBase<eHomeCmdId>, IHomeViewModel
    {
        private readonly IAppSettings m_appSettings;
        private readonly AppState m_appState;
        private readonly IDatabase m_database;
        /// <summary>
        /// Supplies the current time for the gateway's local clock when the DHW time-program
        /// temperature is picked.
        /// </summary>
        private readonly IClock m_clock;

        /// <summary>
        /// Rejects null settings, app state, database or queue before storing them.
        /// </summary>
        public HomeViewModel(IAppSettings appSettings, AppState appState, IDatabase database, IAsyncOperationQueue operationQueue,IClock clock)
        {
            Check.That<PreCondition>()
                .WithId("710201001130").IsNotNull(appSettings)
                .WithId("710201001131").IsNotNull(appState)
                .WithId("710201001134").IsNotNull(database)
                .WithId("710201001134").IsNotNull(operationQueue);
         

            m_appSettings = appSettings;
            m_appState = appState;
            m_database = database;
            m_clock=clock;
            // ResetHoliday, SetZoneAutomatic and ToggleAutomaticThermoregulation receive the raw
            // argument array instead of an extracted snapshot.
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.ResetHoliday, args => new ResetHolidayAsyncOperation(args)));
            // Temperature commands expect the new value as the first argument, converted with
            // Convert.ToDecimal, and take the AppStateSnapshot from anywhere in the arguments;
            // with no snapshot present the operation gets null.
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetDhwTemperature, args => new SetDhwTemperatureAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault(), SetDhwTemperatureAsyncOperation.eTempKind.Manual, Convert.ToDecimal(args.First()), null)));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetChTemperature, args => new SetChTemperatureAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault(), Convert.ToDecimal(args.First()), null)));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetDeroga, args => new SetDerogaAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault(), args.OfType<Deroga>().FirstOrDefault())));

            // Unlike the snapshot lookups, First on the DateTime arguments throws
            // InvalidOperationException when the caller passes no date.
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetHoliday, args => new SetHolidayAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault(), args.OfType<DateTime>().First())));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetSummer, args => new SetSummerAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault())));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetWinter, args => new SetWinterAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault())));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.TurnOff, args => new TurnOffAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault())));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetCooling, args => new SetCoolingAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault())));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetHeatingOnly, args => new SetHeatingOnlyAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault())));

            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetZoneAutomatic, args => new SetZoneAutomaticAsyncOperation(args)));
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.SetZoneManual, args => new SetZoneManualAsyncOperation(args.OfType<AppStateSnapshot>().FirstOrDefault())));

            // Refresh looks up every id registered here and casts it to HomeCommand2, so each must
            // stay registered with that type.
            Commands.Register(new HomeCommand2(operationQueue, eHomeCmdId.ToggleAutomaticThermoregulation, args => new ToggleAutomaticThermoregulationAsyncOperation(args)));

        }

        public bool WriteAccess
        {
            // Read from app state on every get, not captured by Refresh.
            get { return m_appState.WriteAccess; }
        }

        public OptionVariable<ePlantMode> PlantMode { get; private set; }

  
        public eZoneModeBtnGroupValue ZoneMode { get; private set; }
        
        public bool DerogaEnabled { get; private set; }
        
        public bool HolidayEnabled { get; private set; }

        /// <summary>
        /// Holiday end from the plant record while HolidayEnabled, otherwise DateTime.MinValue.
        /// </summary>
        public DateTime HolidayExpiresOn { get; private set; }

        /// <summary>
        /// Deroga end while DerogaEnabled (DateTime.MaxValue under Galileo app state), otherwise
        /// DateTime.MinValue.
        /// </summary>
        public DateTime DerogaExpiresOn { get; private set; }

        public bool OutsideTemperatureVisible { get; private set; }

        public double OutsideTemperature { get; private set; }

        public bool ChOrCoolingSectionEnabled { get; private set; }

        public bool DhwSectionEnabled { get; private set; }

        public double ChOrCoolingRoomTemperature { get; private set; }

        public double? ChOrCoolingDesiredTemperature { get; private set; }

        public double DhwDesiredTemperature { get; private set; }

        public double? DhwStorageTemperature { get; private set; }

        public bool AutomaticThermoregulation { get; private set; }

        public bool AnyBlockingError { get; private set; }

        public bool AnimateChOrCoolingTemperatureIndicator { get; private set; }

        public bool IsWorkingFlame { get; private set; }

        public bool IsMultiZone { get; private set; }

        public bool IsMultiPlant { get; private set; }

        public bool DhwDisabled { get; private set; }

        public bool CoolingMode { get; private set; }

        public bool BoostEnabled { get; private set; }

        public bool QuietModeEnabled { get; private set; }

        /// <summary>
        /// Recomputes the properties from the database for the current gateway and zone;
        /// holiday/off handling and then blocking errors override earlier results, so reordering
        /// steps changes what is shown.
        /// </summary>
        public override void Refresh()
        {
            var gateway = m_database.Plants.TryGet(m_appState.CurrentGatewayId);
            var zone=m_database.Zones.TryGet(m_appState.CurrentGatewayId,m_appState.CurrentZoneNumber);
    
            // With no gateway or zone record the method returns without touching any property, so
            // the last computed state remains.
            if (gateway==null || zone==null)
            {
                return;
            }

            // These counts and the error flag are updated even when zone data turns out to be
            // missing just below.
            IsMultiZone = m_database.Zones.Where(m_appState.CurrentGatewayId).Count > 1;

            IsMultiPlant = m_database.Plants.All().Count > 1;

            AnyBlockingError = m_database.BlockingErrors.Where(m_appState.CurrentGatewayId).Any();
            var plant = m_database.PlantData.Get(m_appState.CurrentGatewayId);
            var zoneData = m_database.ZoneData.TryGet(m_appState.CurrentGatewayId,m_appState.CurrentZoneNumber);
            // Missing zone data ends the refresh after the three values above but before anything
            // else.
            if (null==zoneData)
            {
                return;
            }

            PlantMode = plant.PlantMode.Clone();

            AutomaticThermoregulation = plant.AutomaticThermoregulation;

            // Hidden on Galileo1 systems, and whenever the reading (default when missing) falls
            // outside the configured range.
            OutsideTemperatureVisible = gateway.SystemType != eGwSystemType.Galileo1 &&
                                        m_appSettings.OutsideTempRange.Contains(plant.OutsideTemp.ValueOrDefault());
            OutsideTemperature = plant.OutsideTemp.ValueOrDefault();

            var plantMode = plant.PlantMode.Value;

            CoolingMode = PlantModeHelper.IsCooling(plantMode);

            // Deroga counts as active only when the plant heats or cools (Winter, Cooling or
            // HeatingOnly), the zone follows its time program, no holiday is set and the zone's
            // deroga flag is on; e.g. Winter, TimeProg, no holiday and flag on gives true, while
            // the same in Summer gives false.
            bool derogaEnabled = ((plantMode == ePlantMode.Winter ||
                                   plantMode == ePlantMode.Cooling ||
                                   plantMode == ePlantMode.HeatingOnly) &&
                                  zoneData.Mode.Value == eZoneMode.TimeProg) &&
                                 !plant.HolidayEnabled &&
                                 zoneData.Deroga.Enabled;

            DerogaEnabled = derogaEnabled;

            // Time-program zones start as Automatic and every other zone mode as Manual; the two
            // steps below may refine this.
            ZoneMode = zoneData.Mode.Value == eZoneMode.TimeProg
                ? eZoneModeBtnGroupValue.Automatic
                : eZoneModeBtnGroupValue.Manual;

            // Reset first so Off plants and active holidays show both flags cleared.
            BoostEnabled = false;
            QuietModeEnabled = false;

            if (plantMode != ePlantMode.Off && !plant.HolidayEnabled)
            {
                BoostEnabled = plant.HeatingPumpBoostDhw;
                // Quiet mode shows for either the heat-pump or the hybrid quiet flag.
                QuietModeEnabled = plant.HeatingPumpQuiet || plant.HybridQuiet;
            }

            // On Galileo gateways a zone in Off mode shows Off instead of Manual; this cannot
            // clash with the deroga step, which only changes Automatic.
            if (gateway.IsGalileo)
            {
                if (zoneData.Mode.Value == eZoneMode.Off)
                {
                    ZoneMode = eZoneModeBtnGroupValue.Off;
                }
            }
            if (ZoneMode == eZoneModeBtnGroupValue.Automatic)
            {
                if (derogaEnabled)
                {
                    ZoneMode = eZoneModeBtnGroupValue.Deroga;
                }
            }

            // An Off plant hides the holiday even when the plant record still has it enabled.
            HolidayEnabled = plantMode != ePlantMode.Off && plant.HolidayEnabled;
            if (HolidayEnabled)
            {
                Check.That<Assertion>().WithId("710201001136").IsNotNull(plant.HolidayUntil);
                HolidayExpiresOn = plant.HolidayUntil.Value;
            }
            else
            {
                // MinValue marks that no holiday end applies.
                HolidayExpiresOn = DateTime.MinValue;
            }

            // Under Galileo app state MaxValue is written into the zone data's deroga expiry
            // before it is read, so an active deroga shows no end.
            if (m_appState.IsGalileo)
            {
                zoneData.Deroga.ExpiresOn = DateTime.MaxValue;
            }
            DerogaExpiresOn = DerogaEnabled ? zoneData.Deroga.ExpiresOn : DateTime.MinValue;

            // Uses the plant's raw holiday flag rather than HolidayEnabled; an Off plant disables
            // both sections either way, since Off is in neither list below.
            if (plant.HolidayEnabled)
            {
                ChOrCoolingSectionEnabled = DhwSectionEnabled = false;
            }
            else
            {
                // Heating covers Winter, HeatingOnly and Cooling, hot water covers Winter, Summer
                // and Cooling; e.g. Summer enables hot water only and HeatingOnly heating only.
                ChOrCoolingSectionEnabled = plantMode == ePlantMode.Winter || plantMode == ePlantMode.HeatingOnly || plantMode==ePlantMode.Cooling;
                DhwSectionEnabled = plantMode == ePlantMode.Winter || plantMode == ePlantMode.Summer || plantMode==ePlantMode.Cooling;
            }

            bool dhwNightModeEnabled = false;
            // Time-based hot water applies only to heat-pump or hybrid systems; other systems use
            // the comfort temperature below whatever their DHW mode.
            if (m_database.PlantFeatures.Get(m_appState.CurrentGatewayId).IsHpSystem || m_database.PlantFeatures.Get(m_appState.CurrentGatewayId).IsHybridSystem)
            {
                dhwNightModeEnabled = plant.DhwMode.Value == eDhwMode.TimeBased;
            }

            if (dhwNightModeEnabled)
            {
                var localTime = gateway.LocalTime(m_clock);
                var dhwTimeProg = m_database.TimeProgs.GetOrDefault(m_appState.CurrentGatewayId, eProgId.Dhw);
                // A current temperature id of 0 in the weekly plan picks the economy value; any
                // other id picks comfort.
                DhwDesiredTemperature = dhwTimeProg.WeeklyPlan.CurrentTemperatureId(localTime) == 0
                    ? plant.DhwTimeProgEconomyTemp.Value
                    : plant.DhwTimeProgComfortTemp.Value;
            }
            else
            {
                DhwDesiredTemperature = plant.DhwComfortTemp.Value;
            }

            ChOrCoolingRoomTemperature = zoneData.RoomTemp;

            ChOrCoolingDesiredTemperature = null;
            AnimateChOrCoolingTemperatureIndicator = false;

            // Automatic and Deroga zones show the deroga temperature while a deroga runs, else the
            // zone's desired room temperature; Manual and Off zones show the comfort temperature.
            if (ZoneMode == eZoneModeBtnGroupValue.Automatic || ZoneMode == eZoneModeBtnGroupValue.Deroga)
            {
                if (derogaEnabled)
                {
                    ChOrCoolingDesiredTemperature = Convert.ToDouble(zoneData.Deroga.Temperature);
                }
                else  
                {
                    ChOrCoolingDesiredTemperature = zoneData.DesiredRoomTemp;
                }
            }
            else
            {
                ChOrCoolingDesiredTemperature = zoneData.ComfortTemp.Value;
            }

            if (ChOrCoolingSectionEnabled && zoneData.HeatRequest)
            {
                AnimateChOrCoolingTemperatureIndicator = true;
            }

            // Holiday or an Off plant overrides the values above with the antifreeze setting and
            // stops the animation.
            if (HolidayEnabled || plantMode == ePlantMode.Off)
            {
                AnimateChOrCoolingTemperatureIndicator = false;
                ChOrCoolingDesiredTemperature = m_appSettings.AntifreezeTemp;
                ChOrCoolingRoomTemperature = zoneData.RoomTemp;
            }

            // A blocking error overrides the earlier section and animation results and hides the
            // flame.
            if (AnyBlockingError)
            {
                ChOrCoolingSectionEnabled = false;
                DhwSectionEnabled = false;
                AnimateChOrCoolingTemperatureIndicator = false;
                IsWorkingFlame = false;
            }
            else
            {
                IsWorkingFlame = plant.FlameSensor;
            }

            DhwDisabled = plant.DhwDisabled;

            DhwStorageTemperature = null;
            // Storage temperature is shown only when a DHW boiler is present, and stays null when
            // its reading is missing.
            if (plant.DhwBoilerPresent)
            {
                DhwStorageTemperature = plant.DhwStorageTemperature == null ? (double?) null : Convert.ToDouble(plant.DhwStorageTemperature.Value);
            }
           
            // Holiday can be set unless the plant is Off, and reset only while the plant's raw
            // holiday flag is on.
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetHoliday]).Enabled = plantMode != ePlantMode.Off;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.ResetHoliday]).Enabled = plant.HolidayEnabled;

            // A mode command is disabled only when it would select the current mode with no
            // holiday set; e.g. Winter without holiday disables SetWinter alone, while with a
            // holiday all five stay enabled.
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetWinter]).Enabled = plant.HolidayEnabled || plantMode != ePlantMode.Winter;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetSummer]).Enabled = plant.HolidayEnabled || plantMode != ePlantMode.Summer;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetCooling]).Enabled = plant.HolidayEnabled || plantMode != ePlantMode.Cooling;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetHeatingOnly]).Enabled = plant.HolidayEnabled || plantMode != ePlantMode.HeatingOnly;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.TurnOff]).Enabled = plant.HolidayEnabled || plantMode != ePlantMode.Off;

            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetDeroga]).Enabled = zoneData.Mode.Value == eZoneMode.TimeProg && ChOrCoolingSectionEnabled;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.ToggleAutomaticThermoregulation]).Enabled = ChOrCoolingSectionEnabled;
            // Manual DHW setpoint changes are blocked when a storage temperature is shown or the
            // time-based DHW plan is in use.
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetDhwTemperature]).Enabled = DhwSectionEnabled && !DhwStorageTemperature.HasValue && !dhwNightModeEnabled;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetChTemperature]).Enabled = ChOrCoolingSectionEnabled;

            // Deroga is not Automatic, so SetZoneAutomatic stays enabled while a deroga runs.
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetZoneAutomatic]).Enabled = ChOrCoolingSectionEnabled && ZoneMode!=eZoneModeBtnGroupValue.Automatic;
            CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetZoneManual]).Enabled = ChOrCoolingSectionEnabled && ZoneMode != eZoneModeBtnGroupValue.Manual;

            // Runs last, so a blocking error disables every registered command regardless of the
            // rules above.
            if (AnyBlockingError)
            {
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetHoliday]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.ResetHoliday]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetWinter]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetSummer]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetCooling]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetHeatingOnly]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.TurnOff]).Enabled = false;

                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetDeroga]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.ToggleAutomaticThermoregulation]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetDhwTemperature]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetChTemperature]).Enabled = false;

                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetZoneAutomatic]).Enabled = false;
                CommandHelper.Cast<HomeCommand2>(Commands[eHomeCmdId.SetZoneManual]).Enabled = false;
            }
        }
    }
}
