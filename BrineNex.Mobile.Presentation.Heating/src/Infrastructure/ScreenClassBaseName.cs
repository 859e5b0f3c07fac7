
/*
 * Maps each screen property to a fixed string. Every member is a virtual, expression-bodied,
 * get-only property whose literal equals the member's own name. Callers reach the values through
 * the IScreenClassName interface, so the concrete subclass supplied decides, entry by entry, which
 * string is reported. The class holds no fields or state and needs no call order; each read just
 * returns its literal. Because the type is abstract, a subclass must exist even if it overrides
 * nothing, and any entry it leaves alone falls back to the value here.
 */
namespace BrineNex.Mobile.Presentation.Heating.Infrastructure
{
    /// <summary>
    /// Screen names reported for usage tracking; each returns its own identifier, and subclasses
    /// can override single entries.
    /// </summary>
    public abstract class ScreenClassBaseName : IScreenClassName
    {
        /// <summary>
        /// Every value must stay exactly as written, including existing spellings, because changing
        /// one would report under a different name.
        /// </summary>
        public virtual string AcceptTermsAndCondsOfGdpr => "AcceptTermsAndCondsOfGdpr";
        /// <summary>
        /// Expression-bodied properties have no backing field, so each read evaluates the literal
        /// again. C# interns string literals, so repeated reads of the same property return the
        /// same string instance.
        /// </summary>
        public virtual string ActionHistory => "ActionHistory";
        public virtual string AddGuest => "AddGuest";
        public virtual string AdvSettings => "AdvSettings";
        public virtual string AppLauncher => "AppLauncher";
        public virtual string Assistance => "Assistance";
        /// <summary>
        /// The Raldetra-prefixed group sits together rather than under R. Its position has no
        /// effect, because callers look entries up by property name and the order inside the class
        /// does not matter.
        /// </summary>
        public virtual string RaldetraAdvancedSettingsList => "RaldetraAdvancedSettingsList";
        public virtual string RaldetraBoilerDiagnostic => "RaldetraBoilerDiagnostic";
        public virtual string RaldetraBoilerSettings => "RaldetraBoilerSettings";
        public virtual string RaldetraDerogaTime => "RaldetraDerogaTime";
        public virtual string RaldetraDiagnosticsSetting => "RaldetraDiagnosticsSetting";
        public virtual string RaldetraSystemInfo => "RaldetraSystemInfo";
        public virtual string RaldetraThermostatInfo => "RaldetraThermostatInfo";
        /// <summary>
        /// BlockingErrorDialog, BottomSheetBlockingError and NotBlockingErrorDialog are separate
        /// strings. A blocking error shown as a dialog and one shown as a bottom sheet therefore
        /// report under different names.
        /// </summary>
        public virtual string BlockingErrorDialog => "BlockingErrorDialog";
        public virtual string BottomSheetBlockingError => "BottomSheetBlockingError";
        /// <summary>
        /// The Bsb-prefixed entries mirror unprefixed ones such as Holiday, Dhw, HomeTutorial and
        /// HomeTurnOnDialog. The prefix keeps the values distinct, so reading the prefixed or the
        /// plain property decides which name is reported.
        /// </summary>
        public virtual string BsbDesiredRoomTempTuning => "BsbDesiredRoomTempTuning";
        public virtual string BsbDhw => "BsbDhw";
        public virtual string BsbHoliday => "BsbHoliday";
        public virtual string BsbHolidayList => "BsbHolidayList";
        public virtual string BsbHomeTutorial => "BsbHomeTutorial";
        public virtual string BsbHomeTurnOnDialog => "BsbHomeTurnOnDialog";
        public virtual string BsbPlantSettings => "BsbPlantSettings";
        public virtual string BsbSlider => "BsbSlider";
        public virtual string BsbTimeProgChangeTemp => "BsbTimeProgChangeTemp";
        public virtual string ChartDetail => "ChartDetail";
        public virtual string ChoosePlant => "ChoosePlant";
        /// <summary>
        /// Names that match platform controller classes are kept as plain strings so those screens
        /// report consistently.
        /// </summary>
        public virtual string CKSMSComposeController => "CKSMSComposeController";
        /// <summary>
        /// CommunicationError and PreHeatingCommunicationError are distinct values. No entry here
        /// derives from another, so a subclass that overrides one leaves the other unchanged.
        /// </summary>
        public virtual string CommunicationError => "CommunicationError";
        public virtual string ConnectApplePhoneToWiFiAccessPointStep => "ConnectApplePhoneToWiFiAccessPointStep";
        public virtual string ConnectToHomeKitAccessoryStep => "ConnectToHomeKitAccessoryStep";
        public virtual string Consumption => "Consumption";
        public virtual string ConsumptionDonut => "ConsumptionDonut";
        public virtual string ConsumptionDetails => "ConsumptionDetails";
        public virtual string ConsumptionDetailsTutorial => "ConsumptionDetailsTutorial";
        public virtual string ConsumptionSettings => "ConsumptionSettings";
        public virtual string CurrencySettings => "CurrencySettings";
        /// <summary>
        /// DayProg, DayTimeProgTutorial, EditDay and TimeProgEditDay are four independent literals.
        /// A screen that edits a day reports whichever one its caller reads, not a shared value.
        /// </summary>
        public virtual string DayProg => "DayProg";
        public virtual string DayTimeProgTutorial => "DayTimeProgTutorial";
        public virtual string DerogaTemp => "DerogaTemp";
        public virtual string DerogaTime => "DerogaTime";
        public virtual string DesiredAutoThermoTemp => "DesiredAutoThermoTemp";
        public virtual string DesiredVirtualTemperature => "DesiredVirtualTemperature";
        /// <summary>
        /// Dhw, DhwLite and DhwTempTuning share a prefix, but nothing links them in code. Each
        /// value is just the member name; for example, reading DhwLite yields the seven-character
        /// string "DhwLite".
        /// </summary>
        public virtual string Dhw => "Dhw";
        public virtual string DhwLite => "DhwLite";
        public virtual string DhwTempTuning => "DhwTempTuning";
        public virtual string Drawer => "Drawer";
        public virtual string EditDay => "EditDay";
        public virtual string EditGeonamesLocation => "EditGeonamesLocation";
        public virtual string EditGmapsLocation => "EditGmapsLocation";
        public virtual string EditPlant => "EditPlant";
        public virtual string EditUserProfile => "EditUserProfile";

        /// <summary>
        /// Entries are grouped roughly alphabetically; new screens should follow the same
        /// one-name-one-string pattern.
        /// </summary>
        public virtual string EditZone => "EditZone";
        /// <summary>
        /// The literal matches the member name character for character, as every entry here does.
        /// Renaming the property without changing the literal, or the reverse, would break that
        /// one-to-one match.
        /// </summary>
        public virtual string EnergyConsumpion => "EnergyConsumpion";
        public virtual string Error => "Error";
        public virtual string ErrorHistory => "ErrorHistory";
        public virtual string ErrorPage => "ErrorPage";
        /// <summary>
        /// This entry uses a lowercase name; member and value are kept identical.
        /// </summary>
        public virtual string firebase_screen_class => "firebase_screen_class";
        /// <summary>
        /// Each of the four Geofencing entries carries its full name, and none is built from a
        /// shared prefix. Overriding Geofencing alone therefore leaves GeofencingNotification and
        /// the others unchanged.
        /// </summary>
        public virtual string Geofencing => "Geofencing";
        public virtual string GeofencingMonitoredDevices => "GeofencingMonitoredDevices";
        public virtual string GeofencingNotification => "GeofencingNotification";
        public virtual string GeofencingSmartFunction => "GeofencingSmartFunction";
        public virtual string Guest => "Guest";
        public virtual string GuestInvite => "GuestInvite";
        public virtual string GuestList => "GuestList";
        public virtual string GuestRemove => "GuestRemove";
        public virtual string Guide => "Guide";
        public virtual string History => "History";
        public virtual string Holiday => "Holiday";
        public virtual string HolidayDatePicker => "HolidayDatePicker";
        /// <summary>
        /// Home and its variants are independent. HomeZoneScrollable, for example, returns
        /// "HomeZoneScrollable" regardless of what a subclass returns for Home.
        /// </summary>
        public virtual string Home => "Home";
        public virtual string HomeDerogaTimePicker => "HomeDerogaTimePicker";
        public virtual string HomeTurnOnDialog => "HomeTurnOnDialog";
        public virtual string HomeTutorial => "HomeTutorial";
        public virtual string HomeZoneScrollable => "HomeZoneScrollable";
        public virtual string HowTo => "HowTo";
        public virtual string HowToHolder => "HowToHolder";
        public virtual string HowToText => "HowToText";
        public virtual string ListZonesAndPlants => "ListZonesAndPlants";
        /// <summary>
        /// These properties have no setters, so the values cannot change at run time. The only way
        /// to report a different string is to override the property in a subclass.
        /// </summary>
        public virtual string Loading => "Loading";
        public virtual string Login => "Login";
        public virtual string Main => "Main";
        public virtual string ManualChTempTuning => "ManualChTempTuning";
        public virtual string MapsPlaces => "MapsPlaces";
        public virtual string MapsSearch => "MapsSearch";
        public virtual string MeasurementSystem => "MeasurementSystem";
        public virtual string MedAdvSettings => "MedAdvSettings";
        public virtual string MessageInfo => "MessageInfo";
        public virtual string MessageModal => "MessageModal";
        public virtual string NotBlockingErrorDialog => "NotBlockingErrorDialog";
        public virtual string NotificationSimple => "NotificationSimple";
        public virtual string NotificationWithSubtitle => "NotificationWithSubtitle";
        public virtual string NumericUpDownPopup => "NumericUpDownPopup";
        public virtual string OperationError => "OperationError";

        public virtual string OperativeMode => "OperativeMode";
        public virtual string OptimumStart => "OptimumStart";
        public virtual string OptIn => "OptIn";
        public virtual string OptInPod => "OptInPod";
        public virtual string OptOut => "OptOut";
        public virtual string PlacesSearch => "PlacesSearch";
        public virtual string PlantSettings => "PlantSettings";
        public virtual string PlayCoreDialogWrapper => "PlayCoreDialogWrapper";
        public virtual string PreHeatingCommunicationError => "PreHeatingCommunicationError";
        public virtual string PreHeatingSettings => "PreHeatingSettings";
        public virtual string Profile => "Profile";
        public virtual string ProgrammingPopup => "ProgrammingPopup";
        public virtual string ProgTempTuning => "ProgTempTuning";
        public virtual string RadioButton => "RadioButton";
        public virtual string RemoteControlDialog => "RemoteControlDialog";
        public virtual string ResetIMemory => "ResetIMemory";
        public virtual string ResetStatistics => "ResetStatistics";
        /// <summary>
        /// SaveScenario and ScenarioSaveDialog are two separate names for saving. Scenarios and
        /// Scenario differ only by a trailing s. Callers must pick the exact property, because the
        /// values never collapse into one.
        /// </summary>
        public virtual string SaveScenario => "SaveScenario";
        public virtual string ScenarioCopyDialog => "ScenarioCopyDialog";
        public virtual string ScenarioList => "ScenarioList";
        public virtual string ScenarioPreview => "ScenarioPreview";
        public virtual string Scenarios => "Scenarios";
        public virtual string Scenario => "Scenario";
        public virtual string ScenarioSaveDialog => "ScenarioSaveDialog";
        /// <summary>
        /// MedAdvSettings, SeAdvSettings, SlpAdvSettings and AdvSettings are four distinct values.
        /// Each prefix stays as written in both the member name and the literal.
        /// </summary>
        public virtual string SeAdvSettings => "SeAdvSettings";
        public virtual string SeProgrammingPopup => "SeProgrammingPopup";
        public virtual string Settings => "Settings";
        public virtual string SettingsCheckboxDialog => "SettingsCheckboxDialog";
        public virtual string SettingsCheckbox => "SettingsCheckbox";
        public virtual string SettingsConfirmButton => "SettingsConfirmButton";
        public virtual string SettingsSeekbar => "SettingsSeekbar";
        /// <summary>
        /// SettingSlider and SettingString lack the s that SettingsSeekbar, SettingsString and
        /// SettingsSwitch carry. SettingsString and SettingString are therefore two different
        /// values, and both remain available to callers.
        /// </summary>
        public virtual string SettingSlider => "SettingSlider";
        public virtual string SettingsString => "SettingsString";
        public virtual string SettingString => "SettingString";
        public virtual string SettingsSwitch => "SettingsSwitch";
        public virtual string SliderDialog => "SliderDialog";
        public virtual string SlpAdvSettings => "SlpAdvSettings";
        public virtual string SlpDhw => "SlpDhw";
        public virtual string SlpDhwOperativeMode => "SlpDhwOperativeMode";
        public virtual string SlpSlider => "SlpSlider";
        public virtual string SlpTimeProgChange => "SlpTimeProgChange";
        /// <summary>
        /// SmartFunctionBaseSetting, SmartFunctions and SmartFunction are separate entries, so the
        /// singular and the plural report differently.
        /// </summary>
        public virtual string SmartFunctionBaseSetting => "SmartFunctionBaseSetting";
        public virtual string SmartFunctions => "SmartFunctions";
        public virtual string SmartFunction => "SmartFunction";
        public virtual string SmartScheduling => "SmartScheduling";
        public virtual string SmartSchedulingConfidenceLevel => "SmartSchedulingConfidenceLevel";
        public virtual string SmartSchedulingNotification => "SmartSchedulingNotification";
        public virtual string Support => "Support";
        public virtual string TimePopup => "TimePopup";
        public virtual string TimeProg => "TimeProg";
        public virtual string TimeProgChangeTemp => "TimeProgChangeTemp";
        public virtual string TimeProgEditDay => "TimeProgEditDay";
        public virtual string TimeProgSettings => "TimeProgSettings";
        public virtual string TimeProgTutorial => "TimeProgTutorial";
        public virtual string TurnOnPlantNotification => "TurnOnPlantNotification";
        public virtual string Tutorial => "Tutorial";
        /// <summary>
        /// These two entries also equal platform class names. A subclass that overrides either with
        /// another literal would report a string that no longer matches that class name.
        /// </summary>
        public virtual string UIAlertController => "UIAlertController";
        public virtual string UIApplicationRotationFollowingController => "UIApplicationRotationFollowingController";
        public virtual string UserProfileMain => "UserProfileMain";

        /// <summary>
        /// VirtualTemperatureZoneList pairs by topic with DesiredVirtualTemperature, but the two
        /// are independent literals, and overriding one does not affect the other.
        /// </summary>
        public virtual string VirtualTemperatureZoneList => "VirtualTemperatureZoneList";
        public virtual string Vmc => "Vmc";
        public virtual string VmcScrollable => "VmcScrollable";
        public virtual string VmcSummary => "VmcSummary";
        public virtual string Wait => "Wait";
        public virtual string WeatherCredits => "WeatherCredits";
        public virtual string WeatherProviderInfo => "WeatherProviderInfo";
        /// <summary>
        /// WebView and Web are distinct, as are Wait and Loading. A screen reports only the string
        /// of the property its caller reads.
        /// </summary>
        public virtual string WebView => "WebView";
        public virtual string Web => "Web";
        public virtual string Welcome => "Welcome";
        public virtual string WifiConfigWizard => "WifiConfigWizard";
        public virtual string WKActionSheet => "WKActionSheet";
        /// <summary>
        /// ZonesSummary and ZoneSummary differ by one letter, so "ZonesSummary" and "ZoneSummary"
        /// are reported as separate screens, alongside ZoneList.
        /// </summary>
        public virtual string ZoneList => "ZoneList";
        public virtual string ZonesSummary => "ZonesSummary";
        public virtual string ZoneSummary => "ZoneSummary";
    }
}
