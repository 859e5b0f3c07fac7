/*
 * Maps each screen key declared by the base screen-name table to a fixed screen name.
 * AppLauncherActivity, for example, reads its ScreenName from this table. Every member is a
 * read-only override returning a string literal formed from the key followed by "Activity". The
 * class holds no fields or state, so reads have no side effects and can happen in any order. The
 * class is declared outside any namespace.
 */
using BrineNex.Mobile.Presentation.Heating.Infrastructure;

/// <summary>
/// Each member overrides one declared by ScreenClassBaseName. A new screen therefore needs a
/// virtual or abstract member in the base before an override can be added here.
/// </summary>
public class ScreenClassName : ScreenClassBaseName, IScreenClassName
{
    /// <summary>
    /// Every getter returns a literal, so each read yields the same interned string and allocates
    /// nothing.
    /// </summary>
    public override string AcceptTermsAndCondsOfGdpr
    {
        get { return "AcceptTermsAndCondsOfGdprActivity"; }
    }

    public override string ActionHistory
    {
        get { return "ActionHistoryActivity"; }
    }

    public override string AddGuest
    {
        get { return "AddGuestActivity"; }
    }

    public override string AdvSettings
    {
        get { return "AdvSettingsActivity"; }
    }

    /// <summary>
    /// This is the entry AppLauncherActivity.ScreenName reads, so changing this value changes the
    /// name that activity reports.
    /// </summary>
    public override string AppLauncher
    {
        get { return "AppLauncherActivity"; }
    }

    public override string Assistance
    {
        get { return "AssistanceActivity"; }
    }

    /// <summary>
    /// The Raldetra entries keep the vendor prefix in both the property and the value, so they stay
    /// distinct from the unprefixed screens such as DerogaTime and AdvSettings.
    /// </summary>
    public override string RaldetraAdvancedSettingsList
    {
        // The value repeats the property name exactly, with "Activity" appended, like every other
        // entry.
        get { return "RaldetraAdvancedSettingsListActivity"; }
    }

    public override string RaldetraBoilerDiagnostic
    {
        get { return "RaldetraBoilerDiagnosticActivity"; }
    }

    public override string RaldetraBoilerSettings
    {
        get { return "RaldetraBoilerSettingsActivity"; }
    }

    public override string RaldetraDerogaTime
    {
        get { return "RaldetraDerogaTimeActivity"; }
    }

    public override string RaldetraDiagnosticsSetting
    {
        get { return "RaldetraDiagnosticsSettingActivity"; }
    }

    public override string RaldetraSystemInfo
    {
        get { return "RaldetraSystemInfoActivity"; }
    }

    public override string RaldetraThermostatInfo
    {
        get { return "RaldetraThermostatInfoActivity"; }
    }

    /// <summary>
    /// The members are listed alphabetically, except the Raldetra block placed above. Order has no
    /// effect, since each property stands alone.
    /// </summary>
    public override string BottomSheetBlockingError
    {
        get { return "BottomSheetBlockingErrorActivity"; }
    }

    /// <summary>
    /// The Bsb-prefixed entries are separate keys from their unprefixed counterparts, such as Dhw
    /// and TimeProgChangeTemp, and each returns its own distinct name.
    /// </summary>
    public override string BsbDesiredRoomTempTuning
    {
        get { return "BsbDesiredRoomTempTuningActivity"; }
    }

    public override string BsbDhw
    {
        get { return "BsbDhwActivity"; }
    }

    public override string BsbHoliday
    {
        get { return "BsbHolidayActivity"; }
    }

    public override string BsbHolidayList
    {
        get { return "BsbHolidayListActivity"; }
    }

    public override string BsbHomeTutorial
    {
        get { return "BsbHomeTutorialActivity"; }
    }

    public override string BsbPlantSettings
    {
        get { return "BsbPlantSettingsActivity"; }
    }

    public override string BsbSlider
    {
        get { return "BsbSliderActivity"; }
    }

    public override string BsbTimeProgChangeTemp
    {
        get { return "BsbTimeProgChangeTempActivity"; }
    }

    public override string ChartDetail
    {
        get { return "ChartDetailActivity"; }
    }

    /// <summary>
    /// The values must stay unique across the class, since two keys returning the same string could
    /// not be told apart by whatever compares them.
    /// </summary>
    public override string ChoosePlant
    {
        get { return "ChoosePlantActivity"; }
    }

    public override string CommunicationError
    {
        get { return "CommunicationErrorActivity"; }
    }

    public override string Consumption
    {
        get { return "ConsumptionActivity"; }
    }

    public override string ConsumptionDetails
    {
        get { return "ConsumptionDetailsActivity"; }
    }

    public override string ConsumptionDetailsTutorial
    {
        get { return "ConsumptionDetailsTutorialActivity"; }
    }

    public override string ConsumptionSettings
    {
        get { return "ConsumptionSettingsActivity"; }
    }

    public override string CurrencySettings
    {
        get { return "CurrencySettingsActivity"; }
    }

    public override string DayProg
    {
        get { return "DayProgActivity"; }
    }

    public override string DayTimeProgTutorial
    {
        get { return "DayTimeProgTutorialActivity"; }
    }

    /// <summary>
    /// DerogaTemp and DerogaTime are separate keys with separate values, and both are distinct from
    /// RaldetraDerogaTime.
    /// </summary>
    public override string DerogaTemp
    {
        get { return "DerogaTempActivity"; }
    }

    public override string DerogaTime
    {
        get { return "DerogaTimeActivity"; }
    }

    public override string DesiredAutoThermoTemp
    {
        get { return "DesiredAutoThermoTempActivity"; }
    }

    public override string DesiredVirtualTemperature
    {
        get { return "DesiredVirtualTemperatureActivity"; }
    }

    public override string Dhw
    {
        get { return "DhwActivity"; }
    }

    public override string DhwLite
    {
        get { return "DhwLiteActivity"; }
    }

    public override string DhwTempTuning
    {
        get { return "DhwTempTuningActivity"; }
    }

    public override string EditDay
    {
        get { return "EditDayActivity"; }
    }

    public override string EditGeonamesLocation
    {
        get { return "EditGeonamesLocationActivity"; }
    }

    public override string EditGmapsLocation
    {
        get { return "EditGmapsLocationActivity"; }
    }

    public override string EditPlant
    {
        get { return "EditPlantActivity"; }
    }

    public override string EditUserProfile
    {
        get { return "EditUserProfileActivity"; }
    }

    public override string EditZone
    {
        get { return "EditZoneActivity"; }
    }

    /// <summary>
    /// The value keeps the key's spelling letter for letter. Renaming only one side would break the
    /// key-plus-"Activity" pattern the rest of the table follows.
    /// </summary>
    public override string EnergyConsumpion
    {
        get { return "EnergyConsumpionActivity"; }
    }

    public override string Error
    {
        get { return "ErrorActivity"; }
    }

    public override string ErrorHistory
    {
        get { return "ErrorHistoryActivity"; }
    }

    public override string ErrorPage
    {
        get { return "ErrorPageActivity"; }
    }

    public override string Geofencing
    {
        get { return "GeofencingActivity"; }
    }

    public override string GeofencingMonitoredDevices
    {
        get { return "GeofencingMonitoredDevicesActivity"; }
    }

    public override string GeofencingNotification
    {
        get { return "GeofencingNotificationActivity"; }
    }

    public override string GeofencingSmartFunction
    {
        get { return "GeofencingSmartFunctionActivity"; }
    }

    public override string Guest
    {
        get { return "GuestActivity"; }
    }

    public override string GuestInvite
    {
        get { return "GuestInviteActivity"; }
    }

    public override string GuestList
    {
        get { return "GuestListActivity"; }
    }

    public override string GuestRemove
    {
        get { return "GuestRemoveActivity"; }
    }

    public override string Guide
    {
        get { return "GuideActivity"; }
    }

    public override string History
    {
        get { return "HistoryActivity"; }
    }

    public override string Holiday
    {
        get { return "HolidayActivity"; }
    }

    /// <summary>
    /// The value equals the class name of HomeActivity, one of the two screens AppLauncherActivity
    /// can open.
    /// </summary>
    public override string Home
    {
        get { return "HomeActivity"; }
    }

    public override string HomeTutorial
    {
        get { return "HomeTutorialActivity"; }
    }

    public override string HowTo
    {
        get { return "HowToActivity"; }
    }

    public override string HowToText
    {
        get { return "HowToTextActivity"; }
    }

    public override string ListZonesAndPlants
    {
        get { return "ListZonesAndPlantsActivity"; }
    }

    public override string Loading
    {
        get { return "LoadingActivity"; }
    }

    public override string Login
    {
        get { return "LoginActivity"; }
    }

    public override string Main
    {
        get { return "MainActivity"; }
    }

    public override string ManualChTempTuning
    {
        get { return "ManualChTempTuningActivity"; }
    }

    public override string MeasurementSystem
    {
        get { return "MeasurementSystemActivity"; }
    }

    /// <summary>
    /// MedAdvSettings, SeAdvSettings, SlpAdvSettings and AdvSettings are four separate keys, each
    /// returning its own name.
    /// </summary>
    public override string MedAdvSettings
    {
        get { return "MedAdvSettingsActivity"; }
    }

    public override string MessageModal
    {
        get { return "MessageModalActivity"; }
    }

    public override string NumericUpDownPopup
    {
        get { return "NumericUpDownPopupActivity"; }
    }

    public override string OperativeMode
    {
        get { return "OperativeModeActivity"; }
    }

    public override string OptimumStart
    {
        get { return "OptimumStartActivity"; }
    }

    public override string OptIn
    {
        get { return "OptInActivity"; }
    }

    public override string OptInPod
    {
        get { return "OptInPodActivity"; }
    }

    public override string OptOut
    {
        get { return "OptOutActivity"; }
    }

    public override string PlacesSearch
    {
        get { return "PlacesSearchActivity"; }
    }

    public override string PlantSettings
    {
        get { return "PlantSettingsActivity"; }
    }

    /// <summary>
    /// The entries are plain literals, whether or not a matching class exists in this project.
    /// </summary>
    public override string PlayCoreDialogWrapper
    {
        get { return "PlayCoreDialogWrapperActivity"; }
    }

    public override string PreHeatingCommunicationError
    {
        get { return "PreHeatingCommunicationErrorActivity"; }
    }

    public override string PreHeatingSettings
    {
        get { return "PreHeatingSettingsActivity"; }
    }

    public override string Profile
    {
        get { return "ProfileActivity"; }
    }

    public override string ProgrammingPopup
    {
        get { return "ProgrammingPopupActivity"; }
    }

    public override string ProgTempTuning
    {
        get { return "ProgTempTuningActivity"; }
    }

    public override string RadioButton
    {
        get { return "RadioButtonActivity"; }
    }

    public override string ResetIMemory
    {
        get { return "ResetIMemoryActivity"; }
    }

    public override string ResetStatistics
    {
        get { return "ResetStatisticsActivity"; }
    }

    public override string SaveScenario
    {
        get { return "SaveScenarioActivity"; }
    }

    public override string ScenarioList
    {
        get { return "ScenarioListActivity"; }
    }

    public override string ScenarioPreview
    {
        get { return "ScenarioPreviewActivity"; }
    }

    public override string Scenarios
    {
        get { return "ScenariosActivity"; }
    }

    public override string SeAdvSettings
    {
        get { return "SeAdvSettingsActivity"; }
    }

    public override string SeProgrammingPopup
    {
        get { return "SeProgrammingPopupActivity"; }
    }

    public override string Settings
    {
        get { return "SettingsActivity"; }
    }

    public override string SettingsSeekbar
    {
        get { return "SettingsSeekbarActivity"; }
    }

    public override string SettingsString
    {
        get { return "SettingsStringActivity"; }
    }

    public override string SettingsSwitch
    {
        get { return "SettingsSwitchActivity"; }
    }

    public override string SliderDialog
    {
        get { return "SliderDialogActivity"; }
    }

    public override string SlpAdvSettings
    {
        get { return "SlpAdvSettingsActivity"; }
    }

    /// <summary>
    /// The Slp-prefixed entries are separate keys from Dhw, DhwLite and the Bsb variants, each
    /// returning its own string.
    /// </summary>
    public override string SlpDhw
    {
        get { return "SlpDhwActivity"; }
    }

    public override string SlpDhwOperativeMode
    {
        get { return "SlpDhwOperativeModeActivity"; }
    }

    public override string SlpSlider
    {
        get { return "SlpSliderActivity"; }
    }

    public override string SmartFunctionBaseSetting
    {
        get { return "SmartFunctionBaseSettingActivity"; }
    }

    public override string SmartFunctions
    {
        get { return "SmartFunctionsActivity"; }
    }

    public override string SmartScheduling
    {
        get { return "SmartSchedulingActivity"; }
    }

    public override string SmartSchedulingConfidenceLevel
    {
        get { return "SmartSchedulingConfidenceLevelActivity"; }
    }

    public override string SmartSchedulingNotification
    {
        get { return "SmartSchedulingNotificationActivity"; }
    }

    public override string Support
    {
        get { return "SupportActivity"; }
    }

    public override string TimePopup
    {
        get { return "TimePopupActivity"; }
    }

    public override string TimeProg
    {
        get { return "TimeProgActivity"; }
    }

    public override string TimeProgChangeTemp
    {
        get { return "TimeProgChangeTempActivity"; }
    }

    public override string TimeProgSettings
    {
        get { return "TimeProgSettingsActivity"; }
    }

    public override string TimeProgTutorial
    {
        get { return "TimeProgTutorialActivity"; }
    }

    public override string UserProfileMain
    {
        get { return "UserProfileMainActivity"; }
    }

    public override string VirtualTemperatureZoneList
    {
        get { return "VirtualTemperatureZoneListActivity"; }
    }

    public override string Vmc
    {
        get { return "VmcActivity"; }
    }

    public override string VmcSummary
    {
        get { return "VmcSummaryActivity"; }
    }

    public override string WeatherProviderInfo
    {
        get { return "WeatherProviderInfoActivity"; }
    }

    public override string WebView
    {
        get { return "WebViewActivity"; }
    }

    /// <summary>
    /// The value equals the class name of WelcomeActivity, the other screen AppLauncherActivity can
    /// open.
    /// </summary>
    public override string Welcome
    {
        get { return "WelcomeActivity"; }
    }

    public override string WifiConfigWizard
    {
        get { return "WifiConfigWizardActivity"; }
    }

    public override string ZoneList
    {
        get { return "ZoneListActivity"; }
    }

    /// <summary>
    /// The table ends here. Any further key declared by the base needs its own override in this
    /// class.
    /// </summary>
    public override string ZonesSummary
    {
        get { return "ZonesSummaryActivity"; }
    }
}
