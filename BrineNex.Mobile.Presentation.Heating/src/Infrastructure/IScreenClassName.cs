/*
 * Declares a contract of read-only string properties, one for each named screen, dialog or widget,
 * which implementing classes supply and consumers read. Nothing here sets or validates the values;
 * the interface fixes only which names exist and how they are spelled. Code that depends on it
 * therefore compiles against exactly this list. Member order and the blank lines between groups
 * have no effect on the contract.
 */
namespace BrineNex.Mobile.Presentation.Heating.Infrastructure
{
    /// <summary>
    /// Adding a member here stops every implementing class from compiling until it defines the new
    /// property. Removing or renaming one breaks each caller that reads it, so such changes have to
    /// be made together with the implementations and their callers.
    /// </summary>
    public interface IScreenClassName
    {
        string AcceptTermsAndCondsOfGdpr { get; }
        string ActionHistory { get; }
        string AddGuest { get; }

        string AdvSettings { get; }

        string AppLauncher { get; }
        string Assistance { get; }
        /// <summary>
        /// The Raldetra entries sit out of alphabetical order inside the A block; keep them
        /// together when adding related screens.
        /// </summary>
        string RaldetraAdvancedSettingsList { get; }
        string RaldetraBoilerDiagnostic { get; }
        string RaldetraBoilerSettings { get; }
        string RaldetraDerogaTime { get; }
        string RaldetraDiagnosticsSetting { get; }
        string RaldetraSystemInfo { get; }
        string RaldetraThermostatInfo { get; }
        /// <summary>
        /// BlockingErrorDialog, BottomSheetBlockingError and NotBlockingErrorDialog further down
        /// are three separate properties, so choose the one by its exact name.
        /// </summary>
        string BlockingErrorDialog { get; }
        string BottomSheetBlockingError { get; }
        /// <summary>
        /// The Bsb-prefixed members are distinct from their unprefixed counterparts, such as Dhw,
        /// Holiday, HomeTutorial, HomeTurnOnDialog and PlantSettings. A screen that appears in both
        /// sets reads a different property in each.
        /// </summary>
        string BsbDesiredRoomTempTuning { get; }
        string BsbDhw { get; }
        string BsbHoliday { get; }
        string BsbHolidayList { get; }
        string BsbHomeTutorial { get; }
        string BsbHomeTurnOnDialog { get; }
        string BsbPlantSettings { get; }
        string BsbSlider { get; }
        string BsbTimeProgChangeTemp { get; }
        string ChartDetail { get; }
        string ChoosePlant { get; }
        /// <summary>
        /// CKSMSComposeController, UIAlertController, UIApplicationRotationFollowingController and
        /// WKActionSheet match platform class names, as does PlayCoreDialogWrapper. Keep their
        /// casing exactly as declared.
        /// </summary>
        string CKSMSComposeController { get; }
        string CommunicationError { get; }
        string ConnectApplePhoneToWiFiAccessPointStep { get; }
        string ConnectToHomeKitAccessoryStep { get; }
        string Consumption { get; }

        /// <summary>
        /// ConsumptionDetails, ConsumptionDonut and ConsumptionDetailsTutorial are separate from
        /// Consumption and EnergyConsumpion, so pick each by its exact name.
        /// </summary>
        string ConsumptionDetails { get; }
        string ConsumptionDonut { get; }

        string ConsumptionDetailsTutorial { get; }
        string ConsumptionSettings { get; }
        string CurrencySettings { get; }
        string DayProg { get; }
        string DayTimeProgTutorial { get; }
        string DerogaTemp { get; }
        string DerogaTime { get; }
        string DesiredAutoThermoTemp { get; }
        string DesiredVirtualTemperature { get; }
        string Dhw { get; }
        string DhwLite { get; }
        string DhwTempTuning { get; }
        string Drawer { get; }
        string EditDay { get; }
        string EditGeonamesLocation { get; }
        string EditGmapsLocation { get; }
        string EditPlant { get; }
        string EditUserProfile { get; }
        string EditZone { get; }
        string EnergyConsumpion { get; }
        string Error { get; }
        string ErrorHistory { get; }
        string ErrorPage { get; }
        /// <summary>
        /// firebase_screen_class is the only snake_case member. C# member names are case-sensitive,
        /// so implementers and callers must match this spelling exactly.
        /// </summary>
        string firebase_screen_class { get; }
        string Geofencing { get; }
        string GeofencingMonitoredDevices { get; }
        string GeofencingNotification { get; }
        string GeofencingSmartFunction { get; }
        string Guest { get; }
        string GuestInvite { get; }
        string GuestList { get; }
        string GuestRemove { get; }
        string Guide { get; }
        string History { get; }
        string Holiday { get; }
        string HolidayDatePicker { get; }
        string Home { get; }
        string HomeDerogaTimePicker { get; }
        string HomeTurnOnDialog { get; }
        string HomeTutorial { get; }
        string HomeZoneScrollable { get; }
        string HowTo { get; }
        string HowToHolder { get; }
        string HowToText { get; }
        string ListZonesAndPlants { get; }
        string Loading { get; }
        string Login { get; }
        string Main { get; }
        string ManualChTempTuning { get; }
        string MapsPlaces { get; }
        string MapsSearch { get; }

        string MeasurementSystem { get; }

        string MedAdvSettings { get; }
        string MessageInfo { get; }
        string MessageModal { get;}
        string NotBlockingErrorDialog { get; }
        string NotificationSimple { get; }
        string NotificationWithSubtitle { get; }
        string NumericUpDownPopup { get; }
        string OperationError { get; }
        string OperativeMode { get; }
        string OptimumStart { get; }
        string OptIn { get; }
        string OptInPod { get; }
        string OptOut { get; }

        /// <summary>
        /// Scenario, ScenarioSaveDialog and PlacesSearch sit outside alphabetical order. Scenario
        /// is distinct from Scenarios, ScenarioList, SaveScenario and ScenarioCopyDialog further
        /// down.
        /// </summary>
        string Scenario { get; }
        string ScenarioSaveDialog { get; }
        string PlacesSearch { get; }

        string PlantSettings { get; }
        string PlayCoreDialogWrapper { get; }

        string PreHeatingCommunicationError { get; }
        string PreHeatingSettings { get; }
        string Profile { get; }
        string ProgrammingPopup { get; }
        string ProgTempTuning { get; }
        string RadioButton { get; }
        string RemoteControlDialog { get; }
        string ResetIMemory { get; }
        string ResetStatistics { get; }
        string SaveScenario { get; }
        string ScenarioCopyDialog { get; }
        string ScenarioList { get; }
        string ScenarioPreview { get; }
        string Scenarios { get; }
        string SeAdvSettings { get; }
        string SeProgrammingPopup { get; }
        string Settings { get; }
        /// <summary>
        /// Several near-identical pairs follow, such as SettingsCheckboxDialog and
        /// SettingsCheckbox, or SettingsString and SettingString. Each is its own property, so a
        /// lookup by the wrong one compiles but reads a different value.
        /// </summary>
        string SettingsCheckboxDialog { get; }
        string SettingsCheckbox { get; }
        string SettingsConfirmButton { get; }
        string SettingsSeekbar { get; }
        string SettingSlider { get; }
        string SettingsString { get; }
        string SettingString { get; }
        string SettingsSwitch { get; }
        string SliderDialog { get; }
        string SlpAdvSettings { get; }
        /// <summary>
        /// The Slp-prefixed members parallel unprefixed and Bsb-prefixed ones, such as Dhw, BsbDhw
        /// and BsbSlider, yet each remains a separate property.
        /// </summary>
        string SlpDhw { get; }
        string SlpDhwOperativeMode { get; }
        string SlpSlider { get; }
        string SlpTimeProgChange { get; }
        string SmartFunctionBaseSetting { get; }
        /// <summary>
        /// SmartFunctions and SmartFunction are two separate properties, as are WebView and Web
        /// below.
        /// </summary>
        string SmartFunctions { get; }
        string SmartFunction { get; }
        string SmartScheduling { get; }
        string SmartSchedulingConfidenceLevel { get; }
        string SmartSchedulingNotification { get; }
        string Support { get; }
        string TimePopup { get; }
        string TimeProg { get; }
        string TimeProgChangeTemp { get; }
        string TimeProgEditDay { get; }
        string TimeProgSettings { get; }
        string TimeProgTutorial { get; }
        string TurnOnPlantNotification { get; }
        string Tutorial { get; }
        string UIAlertController { get; }
        string UIApplicationRotationFollowingController { get; }
        string UserProfileMain { get; }
        string VirtualTemperatureZoneList { get; }
        string Vmc { get; }
        string VmcScrollable { get; }
        string VmcSummary { get; }
        string Wait { get; }
        string WeatherCredits { get; }
        string WeatherProviderInfo { get; }
        string WebView { get; }
        string Web { get; }
        string Welcome { get; }
        string WifiConfigWizard { get; }
        string WKActionSheet { get; }
        string ZoneList { get; }
        /// <summary>
        /// ZonesSummary and ZoneSummary differ by one letter and are separate properties.
        /// </summary>
        string ZonesSummary { get; }
        string ZoneSummary { get; }
    }
}
