#pragma warning disable 1591

namespace BrineNex.Mobile
{
	/// <summary>
	///  Fake Resource class in order to avoid errors in the C# project when compiling
	/// </summary>
	[global::System.Runtime.CompilerServices.CompilerGenerated()]
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]    
    public partial class Resource {
        public partial class Layout {
            public static int ChartsFragmentLayout2 {
                get {
                    return 2131509339;
                }
            }
            public static int EnergyConsumpionActivity {
                get {
                    return 2131509340;
                }
            }
            public static int RaldetraDiagnosticsSettingLayout {
                get {
                    return 2131509341;
                }
            }
            public static int ScheduleTemp {
                get {
                    return 2131509342;
                }
            }
            public static int TimeProgHeader {
                get {
                    return 2131509343;
                }
            }
            public static int __RaldetraBoilerSettings {
                get {
                    return 2131509344;
                }
            }
            public static int __SpinnerItem {
                get {
                    return 2131509345;
                }
            }
            public static int Layout_DhwInfo {
                get {
                    return 2131492951;
                }
            }
            public static int ListItem_DhwMode {
                get {
                    return 2131492953;
                }
            }
            public static int ActivityBsbDhw {
                get {
                    return 2131493500;
                }
            }
            public static int ActivityCommunicationError {
                get {
                    return 2131493501;
                }
            }
            public static int AppAlertDialogFragment {
                get {
                    return 2131493502;
                }
            }
            public static int ApplauncherActivity {
                get {
                    return 2131493503;
                }
            }
            public static int AskRuntimePermissions {
                get {
                    return 2131493504;
                }
            }
            public static int AutoManuToolbarFragment {
                get {
                    return 2131493505;
                }
            }
            public static int BsbSliderActivity {
                get {
                    return 2131493506;
                }
            }
            public static int BsbTimeProgChangeTempLayout {
                get {
                    return 2131493507;
                }
            }
            public static int CatProfileActivity {
                get {
                    return 2131493508;
                }
            }
            public static int ChoosePlantView {
                get {
                    return 2131493509;
                }
            }
            public static int ChooseWiFiNetwork {
                get {
                    return 2131493510;
                }
            }
            public static int CommonSplash {
                get {
                    return 2131493511;
                }
            }
            public static int ConsumptionDetails {
                get {
                    return 2131493512;
                }
            }
            public static int ConsumptionDonutFragment {
                get {
                    return 2131493513;
                }
            }
            public static int ConsumptionSettingsActivity {
                get {
                    return 2131493514;
                }
            }
            public static int ContainerActivityLayout {
                get {
                    return 2131493515;
                }
            }
            public static int CustomMessageActivity {
                get {
                    return 2131493516;
                }
            }
            public static int Dashboard_ModeToolbar2 {
                get {
                    return 2131493517;
                }
            }
            public static int Dashboard_OperationHistoryPage {
                get {
                    return 2131493518;
                }
            }
            public static int Dashboard_PageIndicators {
                get {
                    return 2131493519;
                }
            }
            public static int DayProgActivity {
                get {
                    return 2131493520;
                }
            }
            public static int DerogaTempActivity {
                get {
                    return 2131493521;
                }
            }
            public static int DerogaTimeActivity {
                get {
                    return 2131493522;
                }
            }
            public static int DerogaTimeItem {
                get {
                    return 2131493523;
                }
            }
            public static int DhwTempItem {
                get {
                    return 2131493524;
                }
            }
            public static int DhwTempListFragment {
                get {
                    return 2131493525;
                }
            }
            public static int TemperatureListFragment {
                get {
                    return 2131501056;
                }
            }
            public static int ChTemperatureListItem {
                get {
                    return 2131501058;
                }
            }
            public static int DhwTempTuningActivity {
                get {
                    return 2131493526;
                }
            }
            public static int DoubleTempIndicatorFragment {
                get {
                    return 2131493527;
                }
            }
            public static int EditDayActivity {
                get {
                    return 2131493528;
                }
            }
            public static int EditGeonamesLocationActivity {
                get {
                    return 2131493529;
                }
            }
            public static int EditPlantView {
                get {
                    return 2131493530;
                }
            }
            public static int EditUserProfileView {
                get {
                    return 2131493531;
                }
            }
            public static int EditZoneView {
                get {
                    return 2131493532;
                }
            }
            public static int EnergyTipsPageFragment {
                get {
                    return 2131493533;
                }
            }
            public static int ErrorActivity {
                get {
                    return 2131493534;
                }
            }
            public static int ErrorPageActivity {
                get {
                    return 2131493535;
                }
            }
            public static int FragmentWizardEnterPlantGpsCoords {
                get {
                    return 2131493536;
                }
            }
            public static int FragmentWizardEnterPlantRegistration {
                get {
                    return 2131493537;
                }
            }
            public static int FragmentWizardNotInList {
                get {
                    return 2131493538;
                }
            }
            public static int FragmentWizardSearchWifiPointWifi {
                get {
                    return 2131493539;
                }
            }
            public static int Geofencing {
                get {
                    return 2131493540;
                }
            }
            public static int GuideView {
                get {
                    return 2131493541;
                }
            }
            public static int HomeZoneFragment {
                get {
                    return 2131493542;
                }
            }
            public static int HowToPageView {
                get {
                    return 2131493543;
                }
            }
            public static int HowToTextView {
                get {
                    return 2131493544;
                }
            }
            public static int HowToView {
                get {
                    return 2131493545;
                }
            }
            public static int InfoWithImageView {
                get {
                    return 2131493546;
                }
            }
            public static int IotBsbHoliday {
                get {
                    return 2131493547;
                }
            }
            public static int IotGuestRemover {
                get {
                    return 2131493548;
                }
            }
            public static int IotGuestRemoverNoDrawer {
                get {
                    return 2131493549;
                }
            }
            public static int ItemWithEditDelete {
                get {
                    return 2131493550;
                }
            }
            public static int LayoutSwitch {
                get {
                    return 2131493551;
                }
            }
            public static int LoadingActivity {
                get {
                    return 2131493552;
                }
            }
            public static int MainBottomBarFragment {
                get {
                    return 2131493553;
                }
            }
            public static int MainParent {
                get {
                    return 2131493554;
                }
            }
            public static int MainTopBarFragmentDroid {
                get {
                    return 2131493555;
                }
            }
            public static int ManualChTmpTune {
                get {
                    return 2131493556;
                }
            }
            public static int MessageModalActivity {
                get {
                    return 2131493557;
                }
            }
            public static int MyActionBarCustomView {
                get {
                    return 2131493558;
                }
            }
            public static int NotBlockingErrorDialogFragment {
                get {
                    return 2131493559;
                }
            }
            public static int NumericUpDownPopupLayout {
                get {
                    return 2131493560;
                }
            }
            public static int OperativeModeActivity {
                get {
                    return 2131493561;
                }
            }
            public static int PlantSettings {
                get {
                    return 2131493562;
                }
            }
            public static int PreHeatingCommunicationErrorSettingsActivity {
                get {
                    return 2131493563;
                }
            }
            public static int ProfileActivity {
                get {
                    return 2131493564;
                }
            }
            public static int ProgTempTuning {
                get {
                    return 2131493565;
                }
            }
            public static int RaldetraAdvancedSettingsActivityLayout {
                get {
                    return 2131493566;
                }
            }
            public static int RaldetraDiagnosticsLineFragment {
                get {
                    return 2131493567;
                }
            }
            public static int RaldetraSystemInfoLayout {
                get {
                    return 2131493568;
                }
            }
            public static int RaldetraThermostatInfoActivity {
                get {
                    return 2131493569;
                }
            }
            public static int ReportTemperatureDialog {
                get {
                    return 2131493570;
                }
            }
            public static int ResetIMemory {
                get {
                    return 2131493571;
                }
            }
            public static int SaveCacelLayout {
                get {
                    return 2131493572;
                }
            }
            public static int SaveCancelTopBarFragment {
                get {
                    return 2131493573;
                }
            }
            public static int SaveScenarioLayout {
                get {
                    return 2131493574;
                }
            }
            public static int Scenario {
                get {
                    return 2131493575;
                }
            }
            public static int ScenariosLayout {
                get {
                    return 2131493576;
                }
            }
            public static int SettingAdvHybridActivity {
                get {
                    return 2131493577;
                }
            }
            public static int SettingsActivity {
                get {
                    return 2131493578;
                }
            }
            public static int SettingsAdvancedHp {
                get {
                    return 2131493579;
                }
            }
            public static int SettingsSeekbar {
                get {
                    return 2131493580;
                }
            }
            public static int SimpleList {
                get {
                    return 2131493581;
                }
            }
            public static int SimpleListItem {
                get {
                    return 2131493582;
                }
            }
            public static int SlpDhwActivityLytBound {
                get {
                    return 2131493583;
                }
            }
            public static int SlpDhwOperativeModeView {
                get {
                    return 2131493584;
                }
            }
            public static int SlpDhwmOperativeModeView {
                get {
                    return 2131493585;
                }
            }
            public static int SmartFunctionsActivity {
                get {
                    return 2131493586;
                }
            }
            public static int SpinnerTextItem {
                get {
                    return 2131493587;
                }
            }
            public static int Support {
                get {
                    return 2131493588;
                }
            }
            public static int TempIndicator {
                get {
                    return 2131493589;
                }
            }
            public static int TimeListFragment {
                get {
                    return 2131493590;
                }
            }
            public static int TimeListView {
                get {
                    return 2131493591;
                }
            }
            public static int TimeProgActivity {
                get {
                    return 2131493592;
                }
            }
            public static int TimeProgActivityNoMenu {
                get {
                    return 2131493593;
                }
            }
            public static int TimeProgChangeTempActivity {
                get {
                    return 2131493594;
                }
            }
            public static int Timebar {
                get {
                    return 2131493595;
                }
            }
            public static int TimebarContainer {
                get {
                    return 2131493596;
                }
            }
            public static int UserProfile_layout {
                get {
                    return 2131493597;
                }
            }
            public static int WaitDialog {
                get {
                    return 2131493598;
                }
            }
            public static int WebView {
                get {
                    return 2131493599;
                }
            }
            public static int WelcomeActivity {
                get {
                    return 2131493600;
                }
            }
            public static int WiFiConfigError_layout {
                get {
                    return 2131493601;
                }
            }
            public static int WiFiConfig_Step1 {
                get {
                    return 2131493602;
                }
            }
            public static int WiFiConfig_Step2 {
                get {
                    return 2131493603;
                }
            }
            public static int WiFiConfig_Step3 {
                get {
                    return 2131493604;
                }
            }
            public static int WiFiConfiguration_View_addProductStep {
                get {
                    return 2131493605;
                }
            }
            public static int WiFiSpinnerDropdownItemView {
                get {
                    return 2131493606;
                }
            }
            public static int ZoneListActivityLayout {
                get {
                    return 2131493607;
                }
            }
            public static int a_consumption {
                get {
                    return 2131493608;
                }
            }
            public static int act_comfort_reduced_dialog {
                get {
                    return 2131493609;
                }
            }
            public static int act_comfort_reduced_dialog_no_drawer {
                get {
                    return 2131493610;
                }
            }
            public static int act_scenario_preview {
                get {
                    return 2131493611;
                }
            }
            public static int action_list {
                get {
                    return 2131493612;
                }
            }
            public static int action_list_item {
                get {
                    return 2131493613;
                }
            }
            public static int activity_BottomSheetBlickingError {
                get {
                    return 2131493614;
                }
            }
            public static int activity_BsbHolidayList {
                get {
                    return 2131493615;
                }
            }
            public static int activity_assistance {
                get {
                    return 2131493616;
                }
            }
            public static int activity_assistance_without_drawer {
                get {
                    return 2131493617;
                }
            }
            public static int activity_error_history {
                get {
                    return 2131493618;
                }
            }
            public static int activity_guest {
                get {
                    return 2131493619;
                }
            }
            public static int activity_guest_invite {
                get {
                    return 2131493620;
                }
            }
            public static int activity_login {
                get {
                    return 2131493621;
                }
            }
            public static int activity_privacy_user {
                get {
                    return 2131493622;
                }
            }
            public static int activity_radio_buttons {
                get {
                    return 2131493623;
                }
            }
            public static int activity_reset_statistics {
                get {
                    return 2131493624;
                }
            }
            public static int address_selector_spinner_item {
                get {
                    return 2131493625;
                }
            }
            public static int assistance_ask_gw_registration {
                get {
                    return 2131493626;
                }
            }
            public static int bottom_sheet_activity_home_turn_zone_on {
                get {
                    return 2131493627;
                }
            }
            public static int bsb_home_tutorial {
                get {
                    return 2131493628;
                }
            }
            public static int bsb_home_zone_fragment_layout {
                get {
                    return 2131493629;
                }
            }
            public static int bsb_plant_settings {
                get {
                    return 2131493630;
                }
            }
            public static int cell_wifi_list_bottom_sheet {
                get {
                    return 2131493631;
                }
            }
            public static int configure_wifi_network {
                get {
                    return 2131493632;
                }
            }
            public static int confirm_association_between_final_user_and_gateway_step {
                get {
                    return 2131493633;
                }
            }
            public static int connect_android_phone_to_wifi_access_point_step {
                get {
                    return 2131493634;
                }
            }
            public static int consumption_details_tutorial {
                get {
                    return 2131493635;
                }
            }
            public static int consumption_proactive_saving {
                get {
                    return 2131493636;
                }
            }
            public static int consumption_tips_item_layout {
                get {
                    return 2131493637;
                }
            }
            public static int consumption_tips_layout {
                get {
                    return 2131493638;
                }
            }
            public static int custom_simple_spinner_item_big_text {
                get {
                    return 2131493639;
                }
            }
            public static int custom_softgating_feedback {
                get {
                    return 2131493640;
                }
            }
            public static int day_time_prog_tutorial {
                get {
                    return 2131493641;
                }
            }
            public static int diffor_association_between_final_user_and_gateway_step {
                get {
                    return 2131493642;
                }
            }
            public static int edit_location {
                get {
                    return 2131493643;
                }
            }
            public static int enter_no_map_plant_registration {
                get {
                    return 2131493644;
                }
            }
            public static int error_notification_settings_layout {
                get {
                    return 2131493645;
                }
            }
            public static int frag_mode {
                get {
                    return 2131493646;
                }
            }
            public static int frag_timeprog {
                get {
                    return 2131493647;
                }
            }
            public static int fragment_bsb_home_turn_zone_on {
                get {
                    return 2131493648;
                }
            }
            public static int fragment_confirm_dialog {
                get {
                    return 2131493649;
                }
            }
            public static int fragment_date_dialog {
                get {
                    return 2131493650;
                }
            }
            public static int fragment_deroga_dialog {
                get {
                    return 2131493651;
                }
            }
            public static int fragment_deroga_geofencing {
                get {
                    return 2131493652;
                }
            }
            public static int fragment_enter_serial_step {
                get {
                    return 2131493653;
                }
            }
            public static int fragment_guest_item {
                get {
                    return 2131493654;
                }
            }
            public static int fragment_homezone_no_room_sensor {
                get {
                    return 2131493655;
                }
            }
            public static int fragment_operation_dialog {
                get {
                    return 2131493656;
                }
            }
            public static int fragment_settings_radio_item {
                get {
                    return 2131493657;
                }
            }
            public static int fragment_stacked_column_chart {
                get {
                    return 2131493658;
                }
            }
            public static int fragment_start_scan_for_wifi {
                get {
                    return 2131493659;
                }
            }
            public static int fragment_time_prog_item {
                get {
                    return 2131493660;
                }
            }
            public static int fragment_wifiinstallation_instructions {
                get {
                    return 2131493661;
                }
            }
            public static int fragment_wizard_registration_data {
                get {
                    return 2131493662;
                }
            }
            public static int frg_wizard_wifi_found {
                get {
                    return 2131493663;
                }
            }
            public static int frm_operation_history_item {
                get {
                    return 2131493664;
                }
            }
            public static int frm_plant_list {
                get {
                    return 2131493665;
                }
            }
            public static int geofwncingmonitoreddevicesactivity {
                get {
                    return 2131493666;
                }
            }
            public static int home_tutorial {
                get {
                    return 2131493667;
                }
            }
            public static int homepage {
                get {
                    return 2131493668;
                }
            }
            public static int item_vmc_summary {
                get {
                    return 2131493669;
                }
            }
            public static int item_with_arrow {
                get {
                    return 2131493670;
                }
            }
            public static int item_zone_time_prog {
                get {
                    return 2131493671;
                }
            }
            public static int layout_fragment_prog_save_as_scenario_dialog {
                get {
                    return 2131493672;
                }
            }
            public static int layout_fragment_time_prog_copy_dialog {
                get {
                    return 2131493673;
                }
            }
            public static int layout_item_copy_day {
                get {
                    return 2131493674;
                }
            }
            public static int msg_panel {
                get {
                    return 2131493675;
                }
            }
            public static int new_confirm_plant_gps_coords_step {
                get {
                    return 2131493676;
                }
            }
            public static int ra_v2_activity_home {
                get {
                    return 2131493677;
                }
            }
            public static int raldetra_diagnostics {
                get {
                    return 2131493678;
                }
            }
            public static int remotecontrol_dialog {
                get {
                    return 2131493679;
                }
            }
            public static int row_errors_history {
                get {
                    return 2131493680;
                }
            }
            public static int rptConsumptionTrendActivity {
                get {
                    return 2131493681;
                }
            }
            public static int scanning_for_ap_step_fragment_layout {
                get {
                    return 2131493682;
                }
            }
            public static int screen_home_operative_mode_item {
                get {
                    return 2131493683;
                }
            }
            public static int select_room {
                get {
                    return 2131493684;
                }
            }
            public static int setholiday {
                get {
                    return 2131493685;
                }
            }
            public static int simple_spinner_item {
                get {
                    return 2131493686;
                }
            }
            public static int skaThermostatSendErrorMessage {
                get {
                    return 2131493687;
                }
            }
            public static int skaThermostatSwitchSettings {
                get {
                    return 2131493688;
                }
            }
            public static int skaThermostatTextSettingsEdit {
                get {
                    return 2131493689;
                }
            }
            public static int slider_layout {
                get {
                    return 2131493690;
                }
            }
            public static int slp_slider {
                get {
                    return 2131493691;
                }
            }
            public static int smart_functionbasesettingactivity {
                get {
                    return 2131493692;
                }
            }
            public static int smart_schedulingConfidencelevelactivity {
                get {
                    return 2131493693;
                }
            }
            public static int spinner_custom_layout {
                get {
                    return 2131493694;
                }
            }
            public static int spinner_entry_2 {
                get {
                    return 2131493695;
                }
            }
            public static int spinner_plain {
                get {
                    return 2131493696;
                }
            }
            public static int time_prog_summary_screen {
                get {
                    return 2131493697;
                }
            }
            public static int time_prog_tutorial {
                get {
                    return 2131493698;
                }
            }
            public static int tooltip {
                get {
                    return 2131493699;
                }
            }
            public static int view_drawer_recyclerview {
                get {
                    return 2131493700;
                }
            }
            public static int vmc {
                get {
                    return 2131493701;
                }
            }
            public static int vmc_summary {
                get {
                    return 2131493702;
                }
            }
            public static int vmc_weather_info {
                get {
                    return 2131493703;
                }
            }
            public static int vw_item_plantzones {
                get {
                    return 2131493704;
                }
            }
            public static int weekly_prog_item {
                get {
                    return 2131493705;
                }
            }
            public static int widgets_bottomsheet_temperature {
                get {
                    return 2131493706;
                }
            }
            public static int widgets_bottomsheet_temperature_item {
                get {
                    return 2131493707;
                }
            }
            public static int wifi_retrieving_list_step_fragment_layout {
                get {
                    return 2131493708;
                }
            }
            public static int wificfg_landing_page {
                get {
                    return 2131493709;
                }
            }
            public static int wificfg_landing_page_cat {
                get {
                    return 2131493710;
                }
            }
            public static int wiz_activity_pressure_prediction {
                get {
                    return 2131493711;
                }
            }
            public static int wiz_completed_gateway_registration {
                get {
                    return 2131493712;
                }
            }
            public static int wiz_enter_hidden_network_step {
                get {
                    return 2131493713;
                }
            }
            public static int wiz_gateway_assitance {
                get {
                    return 2131493714;
                }
            }
            public static int wiz_gateway_registration {
                get {
                    return 2131493715;
                }
            }
            public static int wiz_pressureBBMS_view {
                get {
                    return 2131493716;
                }
            }
            public static int wiz_wifi_connect_AP {
                get {
                    return 2131493717;
                }
            }
            public static int wiz_wifi_connecting_step {
                get {
                    return 2131493718;
                }
            }
            public static int wiz_wifi_error_screen {
                get {
                    return 2131493719;
                }
            }
            public static int wiz_wifi_location_ssid {
                get {
                    return 2131493720;
                }
            }
        }

        public partial class String {
            public static int msg_gas_energy_therm {
                get {
                    return 2131906733;
                }
            }
            public static int msg_gas_energy_megabtu {
                get {
                    return 2131906734;
                }
            }
            public static int msg_gas_energy_smc {
                get {
                    return 2131906735;
                }
            }
            public static int msg_gas_energy_m3 {
                get {
                    return 2131906736;
                }
            }
            public static int msg_gas_energy_liter {
                get {
                    return 2131906737;
                }
            }
            public static int msg_gas_energy_gallons {
                get {
                    return 2131906738;
                }
            }
            public static int BtnHybridDiagnostics {
                get {
                    return 2131902563;
                }
            }
            public static int Btn_HybridSettings {
                get {
                    return 2131902564;
                }
            }
            public static int EnergyConsumpionActivity_Title {
                get {
                    return 2131902565;
                }
            }
            public static int EnergyConsumption_SubTitle {
                get {
                    return 2131902566;
                }
            }
            public static int MenuDiagnoseSetting {
                get {
                    return 2131902567;
                }
            }
            public static int String_P5 {
                get {
                    return 2131902568;
                }
            }
            public static int antilegionellabstemp_title {
                get {
                    return 2131902569;
                }
            }
            public static int antilegionellabstfreq_title {
                get {
                    return 2131902570;
                }
            }
            public static int atagsettings_title_ch {
                get {
                    return 2131902571;
                }
            }
            public static int changeTemperatures {
                get {
                    return 2131902572;
                }
            }
            public static int charts_mode_repartition {
                get {
                    return 2131902573;
                }
            }
            public static int charts_mode_scaldabile {
                get {
                    return 2131902574;
                }
            }
            public static int charts_mode_thermal_cycles {
                get {
                    return 2131902575;
                }
            }
            public static int charts_mode_vsDifference {
                get {
                    return 2131902576;
                }
            }
            public static int confortTemperature {
                get {
                    return 2131902577;
                }
            }
            public static int goto_setup_caption_confirm {
                get {
                    return 2131902578;
                }
            }
            public static int heating_screenTitle_hotWater {
                get {
                    return 2131902579;
                }
            }
            public static int message_WaitPlease {
                get {
                    return 2131902580;
                }
            }
            public static int message_bullet_info {
                get {
                    return 2131902581;
                }
            }
            public static int message_dhwtempprogrammingnotavailable {
                get {
                    return 2131902582;
                }
            }
            public static int message_leave {
                get {
                    return 2131902583;
                }
            }
            public static int message_stay {
                get {
                    return 2131902584;
                }
            }
            public static int reducedTemperature {
                get {
                    return 2131902585;
                }
            }
            public static int screentitle_RaldetraBoilerSettings {
                get {
                    return 2131902586;
                }
            }
            public static int screentitle_Settings {
                get {
                    return 2131902587;
                }
            }
            public static int tempMeasureUnitC {
                get {
                    return 2131902588;
                }
            }
            public static int geofencingDerogaNotificationTitle {
                get {
                    return 2131906571;
                }
            }
            public static int geofencingDerogaNotificationMessage {
                get {
                    return 2131906570;
                }
            }
            public static int zoneDefaultName {
                get {
                    return 2131906569;
                }
            }
            public static int predictiveMaintenanceNotificationMessage {
                get {
                    return 2131906568;
                }
            }
            public static int predictiveMaintenanceNotificationTitle {
                get {
                    return 2131906567;
                }
            }
            public static int preHeatingProblemNotificationText {
                get {
                    return 2131906566;
                }
            }
            public static int preHeatingProblemNotificationTitle {
                get {
                    return 2131906565;
                }
            }
            public static int blockingErrorTitle {
                get {
                    return 2131906564;
                }
            }
            public static int remoteControlRequestNotificationMessage {
                get {
                    return 2131906563;
                }
            }
            public static int remoteControlRequestNotificationTitle {
                get {
                    return 2131906562;
                }
            }
            public static int gatewayOfflineNotificationText {
                get {
                    return 2131906561;
                }
            }
            public static int gatewayOfflineNotificationTitle {
                get {
                    return 2131906560;
                }
            }
            public static int MenuDHW {
                get {
                    return 2131886335;
                }
            }
            public static int LblTankChargeMode {
                get {
                    return 2131886337;
                }
            }
            public static int MsgWarning {
                get {
                    return 2131886639;
                }
            }
            public static int Err_Reduced_Control_Info {
                get {
                    return 2131886143;
                }
            }
            public static int LblBoostDhw {
                get {
                    return 2131887460;
                }
            }
            public static int LblBoostDhwInfo {
                get {
                    return 2131887459;
                }
            }
            public static int LblOff {
                get {
                    return 2131886816;
                }
            }
            public static int LblOn {
                get {
                    return 2131886821;
                }
            }
            public static int LblDhwMode {
                get {
                    return 2131886322;
                }
            }
            public static int AcceptingRemoteControlRequest {
                get {
                    return 2131888000;
                }
            }
            public static int AccordionProgramManual {
                get {
                    return 2131888001;
                }
            }
            public static int ActionNotAvailableOffline {
                get {
                    return 2131888002;
                }
            }
            public static int Activating_systems {
                get {
                    return 2131888003;
                }
            }
            public static int AddProductStepTitleString {
                get {
                    return 2131888004;
                }
            }
            public static int Antilegionella {
                get {
                    return 2131888005;
                }
            }
            public static int AntilegionellaFreq {
                get {
                    return 2131888006;
                }
            }
            public static int AntilegionellaTemp {
                get {
                    return 2131888007;
                }
            }
            public static int BK_6_1_body {
                get {
                    return 2131888008;
                }
            }
            public static int BSB_DHW_mode_ECO {
                get {
                    return 2131888009;
                }
            }
            public static int BSB_DHW_mode_OFF {
                get {
                    return 2131888010;
                }
            }
            public static int BSB_DHW_mode_ON {
                get {
                    return 2131888011;
                }
            }
            public static int BTN_CANCEL {
                get {
                    return 2131888012;
                }
            }
            public static int BTN_RESET {
                get {
                    return 2131888013;
                }
            }
            public static int Benifit_of_monitor {
                get {
                    return 2131888014;
                }
            }
            public static int BoostMode {
                get {
                    return 2131888015;
                }
            }
            public static int BsbHomeZoneFragment_Change_Program_UC {
                get {
                    return 2131888016;
                }
            }
            public static int BsbHomeZoneFragment_Choose_Comfort_2 {
                get {
                    return 2131888017;
                }
            }
            public static int BsbHomeZoneFragment_Choose_Off_2 {
                get {
                    return 2131888018;
                }
            }
            public static int BsbHomeZoneFragment_Choose_Program_2 {
                get {
                    return 2131888019;
                }
            }
            public static int BsbHomeZoneFragment_Choose_Reduced_2 {
                get {
                    return 2131888020;
                }
            }
            public static int BsbHomeZoneFragment_Comfort_cooling_upper_limit {
                get {
                    return 2131888021;
                }
            }
            public static int BsbHomeZoneFragment_Comfort_radiator {
                get {
                    return 2131888022;
                }
            }
            public static int BsbHomeZoneFragment_Heating_Limit_Comfort_Below_Reduced {
                get {
                    return 2131888023;
                }
            }
            public static int BsbHomeZoneFragment_Heating_Limit_Reduced_Above_Comfort {
                get {
                    return 2131888024;
                }
            }
            public static int BsbHomeZoneFragment_OK {
                get {
                    return 2131888025;
                }
            }
            public static int BsbHomeZoneFragment_OK_Not_Now {
                get {
                    return 2131888026;
                }
            }
            public static int BsbHomeZoneFragment_Outside_temperature {
                get {
                    return 2131888027;
                }
            }
            public static int BsbHomeZoneFragment_Pause_until_X {
                get {
                    return 2131888028;
                }
            }
            public static int BsbHomeZoneFragment_Reduced_cooling_lower_limit {
                get {
                    return 2131888029;
                }
            }
            public static int BsbHomeZoneFragment_Reduced_radiator {
                get {
                    return 2131888030;
                }
            }
            public static int BsbHomeZoneFragment_Time_Program_Set {
                get {
                    return 2131888031;
                }
            }
            public static int BsbHomeZoneFragment_Until_X_Y_Z {
                get {
                    return 2131888032;
                }
            }
            public static int BsbHomeZoneFragment_Zone_Mode_Changed_To_Comfort {
                get {
                    return 2131888033;
                }
            }
            public static int BsbHomeZoneFragment_Zone_Mode_Changed_To_Off {
                get {
                    return 2131888034;
                }
            }
            public static int BsbHomeZoneFragment_Zone_Mode_Changed_To_Program {
                get {
                    return 2131888035;
                }
            }
            public static int BsbHomeZoneFragment_Zone_Mode_Changed_To_Reduced {
                get {
                    return 2131888036;
                }
            }
            public static int Bsb_ControlPanel_Dhw_Title {
                get {
                    return 2131888037;
                }
            }
            public static int Bsb_home_zone_knob_heading_txt {
                get {
                    return 2131888038;
                }
            }
            public static int BtnAdd {
                get {
                    return 2131888039;
                }
            }
            public static int BtnDelete {
                get {
                    return 2131888040;
                }
            }
            public static int BufferMode {
                get {
                    return 2131888041;
                }
            }
            public static int BufferName {
                get {
                    return 2131888042;
                }
            }
            public static int CONF_RESET_IMEMORY {
                get {
                    return 2131888043;
                }
            }
            public static int Cancel {
                get {
                    return 2131888044;
                }
            }
            public static int CanceledByUser {
                get {
                    return 2131888045;
                }
            }
            public static int CardStateFlameOff {
                get {
                    return 2131888046;
                }
            }
            public static int CardStateFlameOn {
                get {
                    return 2131888047;
                }
            }
            public static int CardStateHeatingPumpOff {
                get {
                    return 2131888048;
                }
            }
            public static int CardStateHeatingPumpOn {
                get {
                    return 2131888049;
                }
            }
            public static int CardStateResistanceOff {
                get {
                    return 2131888050;
                }
            }
            public static int CardStateResistanceOn {
                get {
                    return 2131888051;
                }
            }
            public static int CardStateVmcAuto {
                get {
                    return 2131888052;
                }
            }
            public static int CardStateVmcHigh {
                get {
                    return 2131888053;
                }
            }
            public static int CardStateVmcLow {
                get {
                    return 2131888054;
                }
            }
            public static int CardStateVmcOff {
                get {
                    return 2131888055;
                }
            }
            public static int CaretClimaLocationException {
                get {
                    return 2131888056;
                }
            }
            public static int CityOrCountryNotReport {
                get {
                    return 2131888057;
                }
            }
            public static int Close {
                get {
                    return 2131888058;
                }
            }
            public static int Comfort {
                get {
                    return 2131888059;
                }
            }
            public static int Common_Label_AppTitle {
                get {
                    return 2131888060;
                }
            }
            public static int Common_ZoneDefaultName {
                get {
                    return 2131888061;
                }
            }
            public static int ConsumptionSettingsActivity_Ad_Currency_Title {
                get {
                    return 2131888062;
                }
            }
            public static int ConsumptionSettingsActivity_Ad_GasEnergyUnit_Title {
                get {
                    return 2131888063;
                }
            }
            public static int ConsumptionSettingsActivity_Ad_GasType_Title {
                get {
                    return 2131888064;
                }
            }
            public static int ConsumptionTrend_ElectricityTab_Content {
                get {
                    return 2131888065;
                }
            }
            public static int ConsumptionTrend_GasTab_Content {
                get {
                    return 2131888066;
                }
            }
            public static int ConsumptionTrend_Header_EnergyPlaceholder {
                get {
                    return 2131888067;
                }
            }
            public static int ConsumptionTrend_SolarTab_Content {
                get {
                    return 2131888068;
                }
            }
            public static int ConsumptionTrend_Title {
                get {
                    return 2131888069;
                }
            }
            public static int ConsumptionTrend_VMCTab_Content {
                get {
                    return 2131888070;
                }
            }
            public static int Consumption_Settings_Title {
                get {
                    return 2131888071;
                }
            }
            public static int Core_ServerRequestWaitPopupText {
                get {
                    return 2131888072;
                }
            }
            public static int CovTitle {
                get {
                    return 2131888073;
                }
            }
            public static int Date_Ends_On_Formatted {
                get {
                    return 2131888074;
                }
            }
            public static int DemoFunctionNotAvailable {
                get {
                    return 2131888075;
                }
            }
            public static int DemoMode {
                get {
                    return 2131888076;
                }
            }
            public static int DescriptionAntilegionella {
                get {
                    return 2131888077;
                }
            }
            public static int DescriptionAntilegionellaFreq {
                get {
                    return 2131888078;
                }
            }
            public static int DescriptionAntilegionellaTemp {
                get {
                    return 2131888079;
                }
            }
            public static int DescriptionSilentMode {
                get {
                    return 2131888080;
                }
            }
            public static int DescriptionThermoregulation {
                get {
                    return 2131888081;
                }
            }
            public static int DesiredValue {
                get {
                    return 2131888082;
                }
            }
            public static int DeviceCount {
                get {
                    return 2131888083;
                }
            }
            public static int DevicesCount {
                get {
                    return 2131888084;
                }
            }
            public static int DhwName {
                get {
                    return 2131888085;
                }
            }
            public static int Dhw_DetailsModalityTitle {
                get {
                    return 2131888086;
                }
            }
            public static int ECO_Solution {
                get {
                    return 2131888087;
                }
            }
            public static int ERR_ACCEPTING_REMOTE_CONTROL_REQUEST {
                get {
                    return 2131888088;
                }
            }
            public static int ERR_REJECTING_REMOTE_CONTROL_REQUEST {
                get {
                    return 2131888089;
                }
            }
            public static int ElectricityConsumption {
                get {
                    return 2131888090;
                }
            }
            public static int EnergyTipsLower {
                get {
                    return 2131888091;
                }
            }
            public static int EnergyTipsMain {
                get {
                    return 2131888092;
                }
            }
            public static int ErrAdmin1IsMandatory {
                get {
                    return 2131888093;
                }
            }
            public static int ErrAdmin2IsMandatory {
                get {
                    return 2131888094;
                }
            }
            public static int ErrCountryIsMandatory {
                get {
                    return 2131888095;
                }
            }
            public static int ErrCountryNotSupported {
                get {
                    return 2131888096;
                }
            }
            public static int ErrDnsIsInvalid {
                get {
                    return 2131888097;
                }
            }
            public static int ErrDnsIsMandatory {
                get {
                    return 2131888098;
                }
            }
            public static int ErrGatewayIsInvalid {
                get {
                    return 2131888099;
                }
            }
            public static int ErrGatewayIsMandatory {
                get {
                    return 2131888100;
                }
            }
            public static int ErrGatewayRegisteredSuccessfully {
                get {
                    return 2131888101;
                }
            }
            public static int ErrGatewayRegistrationFailed {
                get {
                    return 2131888102;
                }
            }
            public static int ErrGatewaySerialIsInvalid {
                get {
                    return 2131888103;
                }
            }
            public static int ErrIpAddressIsInvalid {
                get {
                    return 2131888104;
                }
            }
            public static int ErrLatitudeIsInvalid {
                get {
                    return 2131888105;
                }
            }
            public static int ErrLongitudeIsInvalid {
                get {
                    return 2131888106;
                }
            }
            public static int ErrMulticastDnsServiceNotFound {
                get {
                    return 2131888107;
                }
            }
            public static int ErrNetworkMaskIsInvalid {
                get {
                    return 2131888108;
                }
            }
            public static int ErrNetworkMaskIsMandatory {
                get {
                    return 2131888109;
                }
            }
            public static int ErrSettingsElectricCostMustBeAPositiveNumber {
                get {
                    return 2131888110;
                }
            }
            public static int ErrSettingsElectricCostMustBeFilled {
                get {
                    return 2131888111;
                }
            }
            public static int ErrSettingsGasCostMustBeAPositiveNumber {
                get {
                    return 2131888112;
                }
            }
            public static int ErrSettingsGasCostMustBeFilled {
                get {
                    return 2131888113;
                }
            }
            public static int ErrWiFiExternalAccessoryNotConfigured {
                get {
                    return 2131888114;
                }
            }
            public static int ErrWiFiExternalAccessoryNotFound {
                get {
                    return 2131888115;
                }
            }
            public static int ErrWiFiNetworkNameIsMandatory {
                get {
                    return 2131888116;
                }
            }
            public static int ErrWiFiNetworkNameIsTooLong {
                get {
                    return 2131888117;
                }
            }
            public static int ErrWiFiPasswordIsInvalid {
                get {
                    return 2131888118;
                }
            }
            public static int ErrWiFiPasswordIsMandatory {
                get {
                    return 2131888119;
                }
            }
            public static int ErrWiFiPasswordMustBeAtLeastEightCharacters {
                get {
                    return 2131888120;
                }
            }
            public static int ErrorEmailPush_Toolbartitle {
                get {
                    return 2131888121;
                }
            }
            public static int ErrorLoggingOut {
                get {
                    return 2131888122;
                }
            }
            public static int ErrorPageActivity_Title {
                get {
                    return 2131888123;
                }
            }
            public static int ErrorRemovingGuestUser {
                get {
                    return 2131888124;
                }
            }
            public static int Error_PlantStatistics_Reset {
                get {
                    return 2131888125;
                }
            }
            public static int Error_UnregisterPhoneFromCloud {
                get {
                    return 2131888126;
                }
            }
            public static int Error_Upload_Report {
                get {
                    return 2131888127;
                }
            }
            public static int FlameState {
                get {
                    return 2131888128;
                }
            }
            public static int Flame_Off {
                get {
                    return 2131888129;
                }
            }
            public static int Flame_On {
                get {
                    return 2131888130;
                }
            }
            public static int FormatMessageConfirmFields {
                get {
                    return 2131888131;
                }
            }
            public static int FrequencyAntilegionellaFunction {
                get {
                    return 2131888132;
                }
            }
            public static int FullnameOfTheHome {
                get {
                    return 2131888133;
                }
            }
            public static int GasConsumption {
                get {
                    return 2131888134;
                }
            }
            public static int GatewayNameIsRequired {
                get {
                    return 2131888135;
                }
            }
            public static int GatewayNickName {
                get {
                    return 2131888136;
                }
            }
            public static int GatewayNickNameHint {
                get {
                    return 2131888137;
                }
            }
            public static int General_WarningNotAvailable {
                get {
                    return 2131888138;
                }
            }
            public static int GeofencingTitle {
                get {
                    return 2131888139;
                }
            }
            public static int Global_Confirm_UC {
                get {
                    return 2131888140;
                }
            }
            public static int Global_do_not_display_again {
                get {
                    return 2131888141;
                }
            }
            public static int GoogleMapsInternetNotAvailable {
                get {
                    return 2131888142;
                }
            }
            public static int GoogleMapsProviderMessage {
                get {
                    return 2131888143;
                }
            }
            public static int GuestDemoError {
                get {
                    return 2131888144;
                }
            }
            public static int GuestRemoveCaption {
                get {
                    return 2131888145;
                }
            }
            public static int GuestRemoveCaptionLogout {
                get {
                    return 2131888146;
                }
            }
            public static int GuestRemoveConfirmationLogout {
                get {
                    return 2131888147;
                }
            }
            public static int HEAT_PRODUCTION {
                get {
                    return 2131888148;
                }
            }
            public static int HP_temp {
                get {
                    return 2131888149;
                }
            }
            public static int HeatSettingRoomLabel {
                get {
                    return 2131888150;
                }
            }
            public static int HeatingFlowTemp {
                get {
                    return 2131888151;
                }
            }
            public static int HeatingOffsetFlowTemp {
                get {
                    return 2131888152;
                }
            }
            public static int HeatingPump {
                get {
                    return 2131888153;
                }
            }
            public static int HeatingPumpState {
                get {
                    return 2131888154;
                }
            }
            public static int HeatingPump_Off {
                get {
                    return 2131888155;
                }
            }
            public static int HeatingPump_On {
                get {
                    return 2131888156;
                }
            }
            public static int HintWgEnterZoneName {
                get {
                    return 2131888157;
                }
            }
            public static int Holiday {
                get {
                    return 2131888158;
                }
            }
            public static int HolidayConfirmChangeMsg {
                get {
                    return 2131888159;
                }
            }
            public static int HolidayEndDate {
                get {
                    return 2131888160;
                }
            }
            public static int Home_Tutorial_City {
                get {
                    return 2131888161;
                }
            }
            public static int How_to___ {
                get {
                    return 2131888162;
                }
            }
            public static int Humidity {
                get {
                    return 2131888163;
                }
            }
            public static int HyB_rBtnBoilerOnly {
                get {
                    return 2131888164;
                }
            }
            public static int HyB_rBtnHPAndBoiler {
                get {
                    return 2131888165;
                }
            }
            public static int HyB_rBtnHPOnly {
                get {
                    return 2131888166;
                }
            }
            public static int HyB_setpoint {
                get {
                    return 2131888167;
                }
            }
            public static int HyB_tileSchedule {
                get {
                    return 2131888168;
                }
            }
            public static int HyB_tileSchedule_description {
                get {
                    return 2131888169;
                }
            }
            public static int HyB_tileZone {
                get {
                    return 2131888170;
                }
            }
            public static int HybridModeOn {
                get {
                    return 2131888171;
                }
            }
            public static int ID_ACTION_ADDITIONAL_HOT_WATER_CHANGED {
                get {
                    return 2131888172;
                }
            }
            public static int ID_ACTION_ADVANCED_HEATING_SETTINGS {
                get {
                    return 2131888173;
                }
            }
            public static int ID_ACTION_ADVANCED_SANITARY_SETTINGS {
                get {
                    return 2131888174;
                }
            }
            public static int ID_ACTION_BACKUP_MANUALLY_PERFORMED {
                get {
                    return 2131888175;
                }
            }
            public static int ID_ACTION_BACKUP_RESTORED {
                get {
                    return 2131888176;
                }
            }
            public static int ID_ACTION_BACKUP_RESTORE_AUTO {
                get {
                    return 2131888177;
                }
            }
            public static int ID_ACTION_COOLING_MODE_CHANGED {
                get {
                    return 2131888178;
                }
            }
            public static int ID_ACTION_DAY_MODE_CHANGED {
                get {
                    return 2131888179;
                }
            }
            public static int ID_ACTION_ECOMODE {
                get {
                    return 2131888180;
                }
            }
            public static int ID_ACTION_FUNCTIONALITY_CHANGED {
                get {
                    return 2131888181;
                }
            }
            public static int ID_ACTION_HEATING_PROGRAM {
                get {
                    return 2131888182;
                }
            }
            public static int ID_ACTION_HISTORY {
                get {
                    return 2131888183;
                }
            }
            public static int ID_ACTION_LEAVE_REASON_SET {
                get {
                    return 2131888184;
                }
            }
            public static int ID_ACTION_NIGHT_MODE_CHANGED {
                get {
                    return 2131888185;
                }
            }
            public static int ID_ACTION_REPLANNING_CHANGED {
                get {
                    return 2131888186;
                }
            }
            public static int ID_ACTION_RESTORE_MANUALLY_PERFORMED {
                get {
                    return 2131888187;
                }
            }
            public static int ID_ACTION_START_TIME_CHANGED {
                get {
                    return 2131888188;
                }
            }
            public static int ID_ACTION_TEMPERATURE_CHANGED {
                get {
                    return 2131888189;
                }
            }
            public static int ID_ACTION_TEMPERATURE_SETPOINT {
                get {
                    return 2131888190;
                }
            }
            public static int ID_ACTION_TIME_PROG_INSTALLED {
                get {
                    return 2131888191;
                }
            }
            public static int ID_ACTION_TIME_PROG_REMOVED {
                get {
                    return 2131888192;
                }
            }
            public static int ID_ACTION_TIME_PROG_RESTORED {
                get {
                    return 2131888193;
                }
            }
            public static int ID_ACTION_TIME_STATUS_CHGANGED {
                get {
                    return 2131888194;
                }
            }
            public static int ID_ACTION_WORKMODE {
                get {
                    return 2131888195;
                }
            }
            public static int ID_ENTER_UNTIL_DATE {
                get {
                    return 2131888196;
                }
            }
            public static int ID_HOLIDAY {
                get {
                    return 2131888197;
                }
            }
            public static int ID_SETTINGS_TITLE {
                get {
                    return 2131888198;
                }
            }
            public static int IFG_Gateway {
                get {
                    return 2131888199;
                }
            }
            public static int ImmediateBoost {
                get {
                    return 2131888200;
                }
            }
            public static int InfoSystemStatusFlame {
                get {
                    return 2131888201;
                }
            }
            public static int InfoSystemStatusHeatingPump {
                get {
                    return 2131888202;
                }
            }
            public static int InsertName {
                get {
                    return 2131888203;
                }
            }
            public static int InsertNameOfYourHome {
                get {
                    return 2131888204;
                }
            }
            public static int Installation_serialInput_title {
                get {
                    return 2131888205;
                }
            }
            public static int InternetUnreachable {
                get {
                    return 2131888206;
                }
            }
            public static int InvalidLat {
                get {
                    return 2131888207;
                }
            }
            public static int InvalidLong {
                get {
                    return 2131888208;
                }
            }
            public static int ItalyReducedControlAdvice {
                get {
                    return 2131888209;
                }
            }
            public static int LBL_ChooseReportComfortTemperatureTitle {
                get {
                    return 2131888210;
                }
            }
            public static int LBL_ChooseReportComfortTemperatureTitle_Heating {
                get {
                    return 2131888211;
                }
            }
            public static int LBL_ChooseReportEconomyTemperatureTitle {
                get {
                    return 2131888212;
                }
            }
            public static int LBL_ChooseReportEconomyTemperatureTitle_Heating {
                get {
                    return 2131888213;
                }
            }
            public static int LblMondayEnd {
                get {
                    return 2131888214;
                }
            }
            public static int LblMondayStart {
                get {
                    return 2131888215;
                }
            }
            public static int Lbl_No {
                get {
                    return 2131888216;
                }
            }
            public static int Lbl_Yes {
                get {
                    return 2131888217;
                }
            }
            public static int Location {
                get {
                    return 2131888218;
                }
            }
            public static int LocationPlantNotAvailable {
                get {
                    return 2131888219;
                }
            }
            public static int LoginActivity_CancelledByUser {
                get {
                    return 2131888220;
                }
            }
            public static int LoginActivity_GenericError {
                get {
                    return 2131888221;
                }
            }
            public static int Login_CredMissingErr_Message_ {
                get {
                    return 2131888222;
                }
            }
            public static int Login_Exception_Internet_Unreachable {
                get {
                    return 2131888223;
                }
            }
            public static int Login_ExpiredPwdErr_Message_ {
                get {
                    return 2131888224;
                }
            }
            public static int Login_PwdMissingErr_Message_ {
                get {
                    return 2131888225;
                }
            }
            public static int Login_WrongCred_Message_ {
                get {
                    return 2131888226;
                }
            }
            public static int MSG_CURRENTLY_UNREACHABLE {
                get {
                    return 2131888227;
                }
            }
            public static int Main_DefaultZoneName {
                get {
                    return 2131888228;
                }
            }
            public static int ManualChTempTune {
                get {
                    return 2131888229;
                }
            }
            public static int MenuChangeTemperatures {
                get {
                    return 2131888230;
                }
            }
            public static int MenuDiagnoseSystemInformation {
                get {
                    return 2131888231;
                }
            }
            public static int MenuVirtualZone {
                get {
                    return 2131888232;
                }
            }
            public static int MessageInternetUnreachableError {
                get {
                    return 2131888233;
                }
            }
            public static int MessageOperationAborted {
                get {
                    return 2131888234;
                }
            }
            public static int Message_NoInternetAvailable {
                get {
                    return 2131888235;
                }
            }
            public static int Message_SaveApplyPopupBody_Generic {
                get {
                    return 2131888236;
                }
            }
            public static int Message_SendFailed {
                get {
                    return 2131888237;
                }
            }
            public static int Missing_Internet {
                get {
                    return 2131888238;
                }
            }
            public static int Modules_AbortProcedureMessage {
                get {
                    return 2131888239;
                }
            }
            public static int Modules_AbortProcedureTitle {
                get {
                    return 2131888240;
                }
            }
            public static int Modules_Cancel {
                get {
                    return 2131888241;
                }
            }
            public static int Modules_OK {
                get {
                    return 2131888242;
                }
            }
            public static int Modules_WritingConfig {
                get {
                    return 2131888243;
                }
            }
            public static int Monitor_your_heating_ {
                get {
                    return 2131888244;
                }
            }
            public static int MsgAccessPointNotFound {
                get {
                    return 2131888245;
                }
            }
            public static int MsgAddNewVirtZone {
                get {
                    return 2131888246;
                }
            }
            public static int MsgAddressIsMandatory {
                get {
                    return 2131888247;
                }
            }
            public static int MsgAttemptedOperationWithReducedControl {
                get {
                    return 2131888248;
                }
            }
            public static int MsgCannotRetrieveWiFiConfigFromGateway {
                get {
                    return 2131888249;
                }
            }
            public static int MsgCityIsMandatory {
                get {
                    return 2131888250;
                }
            }
            public static int MsgComfortTempMustBeHigherThanReducedTemp {
                get {
                    return 2131888251;
                }
            }
            public static int MsgConfirmTempSliceDeletion {
                get {
                    return 2131888252;
                }
            }
            public static int MsgDeleteZoneSettings {
                get {
                    return 2131888253;
                }
            }
            public static int MsgDisconnectedFromRemoteGwThermoAccessPoint {
                get {
                    return 2131888254;
                }
            }
            public static int MsgDoubleTempWillBeShownOutsideGreenMode {
                get {
                    return 2131888255;
                }
            }
            public static int MsgMaxTempSlicesReached {
                get {
                    return 2131888256;
                }
            }
            public static int MsgNicknameIsMandatory {
                get {
                    return 2131888257;
                }
            }
            public static int MsgNoWiFi {
                get {
                    return 2131888258;
                }
            }
            public static int MsgReadAccessOnly {
                get {
                    return 2131888259;
                }
            }
            public static int MsgReducedTempMustBeLowerThanComfortTemp {
                get {
                    return 2131888260;
                }
            }
            public static int MsgServerError {
                get {
                    return 2131888261;
                }
            }
            public static int MsgSetDerogaFailed {
                get {
                    return 2131888262;
                }
            }
            public static int MsgTempWillBeShownOutsideGreenMode {
                get {
                    return 2131888263;
                }
            }
            public static int No {
                get {
                    return 2131888264;
                }
            }
            public static int NoInternetConnection {
                get {
                    return 2131888265;
                }
            }
            public static int OK {
                get {
                    return 2131888266;
                }
            }
            public static int OK_ {
                get {
                    return 2131888267;
                }
            }
            public static int OilConsumption {
                get {
                    return 2131888268;
                }
            }
            public static int Ok {
                get {
                    return 2131888269;
                }
            }
            public static int OkCaption {
                get {
                    return 2131888270;
                }
            }
            public static int OpenWepAuth {
                get {
                    return 2131888271;
                }
            }
            public static int OperationAborted {
                get {
                    return 2131888272;
                }
            }
            public static int OperationCancel {
                get {
                    return 2131888273;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_Login {
                get {
                    return 2131888274;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_Logout {
                get {
                    return 2131888275;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_OperatingMode {
                get {
                    return 2131888276;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_PermitToWork {
                get {
                    return 2131888277;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_PriorityMode {
                get {
                    return 2131888278;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_ProgrammingsActivate {
                get {
                    return 2131888279;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_ProgrammingsCopyOrDuplicate {
                get {
                    return 2131888280;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_ProgrammingsDeactivate {
                get {
                    return 2131888281;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_ProgrammingsEditZone {
                get {
                    return 2131888282;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_RenameGateway {
                get {
                    return 2131888283;
                }
            }
            public static int OperationHistoryPageFragment_HistoryKind_TemperatureChange {
                get {
                    return 2131888284;
                }
            }
            public static int OperativeMode_Auto {
                get {
                    return 2131888285;
                }
            }
            public static int OperativeMode_Auto_Title {
                get {
                    return 2131888286;
                }
            }
            public static int OperativeMode_Automatic_Load {
                get {
                    return 2131888287;
                }
            }
            public static int OperativeMode_Automatic_LoadMessage {
                get {
                    return 2131888288;
                }
            }
            public static int OperativeMode_Holiday {
                get {
                    return 2131888289;
                }
            }
            public static int OperativeMode_Holiday_Title {
                get {
                    return 2131888290;
                }
            }
            public static int OperativeMode_Manual {
                get {
                    return 2131888291;
                }
            }
            public static int OperativeMode_Manual_Load {
                get {
                    return 2131888292;
                }
            }
            public static int OperativeMode_Manual_LoadMessage {
                get {
                    return 2131888293;
                }
            }
            public static int OperativeMode_Manual_Title {
                get {
                    return 2131888294;
                }
            }
            public static int OperativeMode_Night {
                get {
                    return 2131888295;
                }
            }
            public static int OperativeMode_Night_Load {
                get {
                    return 2131888296;
                }
            }
            public static int OperativeMode_Night_LoadMessage {
                get {
                    return 2131888297;
                }
            }
            public static int OperativeMode_Night_Title {
                get {
                    return 2131888298;
                }
            }
            public static int OperativeMode_Title {
                get {
                    return 2131888299;
                }
            }
            public static int PROGRAM_THE_CONTROLS {
                get {
                    return 2131888300;
                }
            }
            public static int PelletConsumption {
                get {
                    return 2131888301;
                }
            }
            public static int PgnLogout {
                get {
                    return 2131888302;
                }
            }
            public static int PgnUsers {
                get {
                    return 2131888303;
                }
            }
            public static int PhoneNumNotWorking {
                get {
                    return 2131888304;
                }
            }
            public static int PlantFlameState {
                get {
                    return 2131888305;
                }
            }
            public static int PlantHeatingPumpState {
                get {
                    return 2131888306;
                }
            }
            public static int PlantSettings {
                get {
                    return 2131888307;
                }
            }
            public static int PlantViewer_Confirm_ResetStatistics {
                get {
                    return 2131888308;
                }
            }
            public static int PlantViewer_Warning_ResetStatistics {
                get {
                    return 2131888309;
                }
            }
            public static int PreHeatingActive {
                get {
                    return 2131888310;
                }
            }
            public static int PrivacyUserServiceErrorMessage {
                get {
                    return 2131888311;
                }
            }
            public static int Profile_Comfort {
                get {
                    return 2131888312;
                }
            }
            public static int Profile_Comfort_Title {
                get {
                    return 2131888313;
                }
            }
            public static int Profile_Reduced {
                get {
                    return 2131888314;
                }
            }
            public static int Profile_Reduced_Title {
                get {
                    return 2131888315;
                }
            }
            public static int Profile_Send_Comfort {
                get {
                    return 2131888316;
                }
            }
            public static int Profile_Send_Comfort_Title {
                get {
                    return 2131888317;
                }
            }
            public static int Profile_Send_Reduced {
                get {
                    return 2131888318;
                }
            }
            public static int Profile_Send_Reduced_Title {
                get {
                    return 2131888319;
                }
            }
            public static int RaldetraThermostatInfo_GwFwVersionCaption {
                get {
                    return 2131888320;
                }
            }
            public static int RaldetraThermostatInfo_GwMacAddressCaption {
                get {
                    return 2131888321;
                }
            }
            public static int RaldetraThermostatInfo_GwSerialCaption {
                get {
                    return 2131888322;
                }
            }
            public static int RaldetraThermostatInfo_SignalStrengthCaption {
                get {
                    return 2131888323;
                }
            }
            public static int RaldetraThermostatInfo_SsidCaption {
                get {
                    return 2131888324;
                }
            }
            public static int RaldetraThermostatInfo_TitleCaption {
                get {
                    return 2131888325;
                }
            }
            public static int Reduced {
                get {
                    return 2131888326;
                }
            }
            public static int RejectingRemoteControlRequest {
                get {
                    return 2131888327;
                }
            }
            public static int RequestTimedOut {
                get {
                    return 2131888328;
                }
            }
            public static int ResetStatisticsMes {
                get {
                    return 2131888329;
                }
            }
            public static int SETTINGS_RESET_IMEMORY {
                get {
                    return 2131888330;
                }
            }
            public static int SYS_TECHNICAL_PROBLEM {
                get {
                    return 2131888331;
                }
            }
            public static int SaveScenarioActivity_Title {
                get {
                    return 2131888332;
                }
            }
            public static int ScreenTitle_CatProfile {
                get {
                    return 2131888333;
                }
            }
            public static int ScreenTitle_Information {
                get {
                    return 2131888334;
                }
            }
            public static int Set_your_heating {
                get {
                    return 2131888335;
                }
            }
            public static int Settings {
                get {
                    return 2131888336;
                }
            }
            public static int SettingsAntiLegionella {
                get {
                    return 2131888337;
                }
            }
            public static int SettingsAntiLegionellaDesc {
                get {
                    return 2131888338;
                }
            }
            public static int SettingsMenu_Warning_ProfileNotAvailable {
                get {
                    return 2131888339;
                }
            }
            public static int SharedKeyWepAuth {
                get {
                    return 2131888340;
                }
            }
            public static int SilentMode {
                get {
                    return 2131888341;
                }
            }
            public static int SlpDhw {
                get {
                    return 2131888342;
                }
            }
            public static int SlpDhwBoost {
                get {
                    return 2131888343;
                }
            }
            public static int SlpDhwBoostDesc {
                get {
                    return 2131888344;
                }
            }
            public static int SmartFunction_Active {
                get {
                    return 2131888345;
                }
            }
            public static int SmartFunction_Off {
                get {
                    return 2131888346;
                }
            }
            public static int SmartFunction_On {
                get {
                    return 2131888347;
                }
            }
            public static int SmsError {
                get {
                    return 2131888348;
                }
            }
            public static int SpCurrencyAustralianDollar {
                get {
                    return 2131888349;
                }
            }
            public static int SpCurrencyBitcoin {
                get {
                    return 2131888350;
                }
            }
            public static int SpCurrencyCanadianDollar {
                get {
                    return 2131888351;
                }
            }
            public static int SpCurrencyCzechCrown {
                get {
                    return 2131888352;
                }
            }
            public static int SpCurrencyEmiratDirham {
                get {
                    return 2131888353;
                }
            }
            public static int SpCurrencyEuro {
                get {
                    return 2131888354;
                }
            }
            public static int SpCurrencyHungaryfont {
                get {
                    return 2131888355;
                }
            }
            public static int SpCurrencyIndianRupee {
                get {
                    return 2131888356;
                }
            }
            public static int SpCurrencyJapaneseYen {
                get {
                    return 2131888357;
                }
            }
            public static int SpCurrencyKorea {
                get {
                    return 2131888358;
                }
            }
            public static int SpCurrencyNewTaiwanDollar {
                get {
                    return 2131888359;
                }
            }
            public static int SpCurrencyNorthAmericanCentDollar {
                get {
                    return 2131888360;
                }
            }
            public static int SpCurrencyNorwegianCrown {
                get {
                    return 2131888361;
                }
            }
            public static int SpCurrencyPolishZloty {
                get {
                    return 2131888362;
                }
            }
            public static int SpCurrencySaudiRiyal {
                get {
                    return 2131888363;
                }
            }
            public static int SpCurrencySingaporeDollar {
                get {
                    return 2131888364;
                }
            }
            public static int SpCurrencySriLankaSingaporeDollar {
                get {
                    return 2131888365;
                }
            }
            public static int SpCurrencySwedishCrown {
                get {
                    return 2131888366;
                }
            }
            public static int SpCurrencySwissFranc {
                get {
                    return 2131888367;
                }
            }
            public static int SpCurrencyYuanRenminbi {
                get {
                    return 2131888368;
                }
            }
            public static int SpOff_Valuetrue {
                get {
                    return 2131888369;
                }
            }
            public static int SpOn_Valuefalse {
                get {
                    return 2131888370;
                }
            }
            public static int StackedColumnsLegend_Appliances {
                get {
                    return 2131888371;
                }
            }
            public static int StackedColumnsLegend_Heating {
                get {
                    return 2131888372;
                }
            }
            public static int StackedColumnsLegend_Heating2 {
                get {
                    return 2131888373;
                }
            }
            public static int StackedColumnsLegend_HotWater {
                get {
                    return 2131888374;
                }
            }
            public static int StackedColumnsLegend_Temperature {
                get {
                    return 2131888375;
                }
            }
            public static int SubtitleEditZoneName {
                get {
                    return 2131888376;
                }
            }
            public static int TAB_HOME {
                get {
                    return 2131888377;
                }
            }
            public static int TAB_ZONE {
                get {
                    return 2131888378;
                }
            }
            public static int TempChange_SetOperativeMode_Advanced_body {
                get {
                    return 2131888379;
                }
            }
            public static int TempChange_SetOperativeMode_Advanced_cardtitle {
                get {
                    return 2131888380;
                }
            }
            public static int TempChange_SetOperativeMode_Advanced_title {
                get {
                    return 2131888381;
                }
            }
            public static int TempChange_SetOperativeMode_Straightforward_body {
                get {
                    return 2131888382;
                }
            }
            public static int TempChange_SetOperativeMode_Straightforward_carddesc {
                get {
                    return 2131888383;
                }
            }
            public static int TempChange_SetOperativeMode_Straightforward_title {
                get {
                    return 2131888384;
                }
            }
            public static int TemperatureAntilegionellaFunction {
                get {
                    return 2131888385;
                }
            }
            public static int Thermoregulation {
                get {
                    return 2131888386;
                }
            }
            public static int TiTempTuning {
                get {
                    return 2131888387;
                }
            }
            public static int TimeProgChangeTempInfoCooling {
                get {
                    return 2131888388;
                }
            }
            public static int TimeProgChangeTempInfoDhw {
                get {
                    return 2131888389;
                }
            }
            public static int TimeProgChangeTempInfoHeating {
                get {
                    return 2131888390;
                }
            }
            public static int TimeProgTutorial_Minimum {
                get {
                    return 2131888391;
                }
            }
            public static int TimeProgTutorial_TempStatsTitleOffset {
                get {
                    return 2131888392;
                }
            }
            public static int TimeProgTutorial_TempStatsTitleOffset2 {
                get {
                    return 2131888393;
                }
            }
            public static int TimeProgTutorial_TempStatsTitleOffset3 {
                get {
                    return 2131888394;
                }
            }
            public static int TimeProgram {
                get {
                    return 2131888395;
                }
            }
            public static int TitleAttemptedOperationWithReducedControlNotification {
                get {
                    return 2131888396;
                }
            }
            public static int TitleDesiredVirtualRoomTemperature {
                get {
                    return 2131888397;
                }
            }
            public static int TitleEditZoneName {
                get {
                    return 2131888398;
                }
            }
            public static int TitleZones {
                get {
                    return 2131888399;
                }
            }
            public static int Title_Reset_statistics {
                get {
                    return 2131888400;
                }
            }
            public static int Title_Warning {
                get {
                    return 2131888401;
                }
            }
            public static int TotalConsumptionMontly {
                get {
                    return 2131888402;
                }
            }
            public static int Tutorial_Settings_Textend_V3 {
                get {
                    return 2131888403;
                }
            }
            public static int Tutorial_Settings_Textstart_V3 {
                get {
                    return 2131888404;
                }
            }
            public static int USERPROFILE_ALERT_TITLE {
                get {
                    return 2131888405;
                }
            }
            public static int UnhandledException {
                get {
                    return 2131888406;
                }
            }
            public static int UploadingErrorReport {
                get {
                    return 2131888407;
                }
            }
            public static int VirtualZoneNameFormatted {
                get {
                    return 2131888408;
                }
            }
            public static int VmcBoostModeDescription {
                get {
                    return 2131888409;
                }
            }
            public static int VmcBoostModeTitle {
                get {
                    return 2131888410;
                }
            }
            public static int VmcCovDescription {
                get {
                    return 2131888411;
                }
            }
            public static int VmcCovTitle {
                get {
                    return 2131888412;
                }
            }
            public static int VmcHumidityDescription {
                get {
                    return 2131888413;
                }
            }
            public static int VmcHumidityTitle {
                get {
                    return 2131888414;
                }
            }
            public static int VmcImmediateBoostDescription {
                get {
                    return 2131888415;
                }
            }
            public static int VmcImmediateBoostTitle {
                get {
                    return 2131888416;
                }
            }
            public static int VmcState {
                get {
                    return 2131888417;
                }
            }
            public static int Vmc_Qualfinder_ProviderSource {
                get {
                    return 2131888418;
                }
            }
            public static int Vmc_Qualfinder_Title {
                get {
                    return 2131888419;
                }
            }
            public static int Vmc_Summary_Disabled {
                get {
                    return 2131888420;
                }
            }
            public static int Vmc_Summary_Enabled {
                get {
                    return 2131888421;
                }
            }
            public static int Vmc_Title {
                get {
                    return 2131888422;
                }
            }
            public static int WgControllerZoneName {
                get {
                    return 2131888423;
                }
            }
            public static int What_are_custom_commands_ {
                get {
                    return 2131888424;
                }
            }
            public static int What_do_the_prog_means_ {
                get {
                    return 2131888425;
                }
            }
            public static int What_does_T_E_mean_ {
                get {
                    return 2131888426;
                }
            }
            public static int WiFiConfigPasswordHint {
                get {
                    return 2131888427;
                }
            }
            public static int WiFiConfigProd_RegistrationStart_ToolbarTitle {
                get {
                    return 2131888428;
                }
            }
            public static int WiFiConfigProd_Step_Progress_Start_AP_Scan {
                get {
                    return 2131888429;
                }
            }
            public static int WiFiConfigRadioBtnAdHoc {
                get {
                    return 2131888430;
                }
            }
            public static int WiFiConfigRadioBtnDns {
                get {
                    return 2131888431;
                }
            }
            public static int WiFiConfigRadioBtnInfrastructure {
                get {
                    return 2131888432;
                }
            }
            public static int WiFiConfigRadioBtnIp {
                get {
                    return 2131888433;
                }
            }
            public static int WiFiConfigRadioBtnMask {
                get {
                    return 2131888434;
                }
            }
            public static int WiFiConfig_DownloadFailure {
                get {
                    return 2131888435;
                }
            }
            public static int WiFiConfig_InvalidField {
                get {
                    return 2131888436;
                }
            }
            public static int WiFiConfig_InvalidIpValue {
                get {
                    return 2131888437;
                }
            }
            public static int WiFiConfig_InvalidPassword {
                get {
                    return 2131888438;
                }
            }
            public static int WiFiConfig_InvalidValues {
                get {
                    return 2131888439;
                }
            }
            public static int WiFiGenericErrorTitle {
                get {
                    return 2131888440;
                }
            }
            public static int XmppCommandSent {
                get {
                    return 2131888441;
                }
            }
            public static int Yes {
                get {
                    return 2131888442;
                }
            }
            public static int YourHome {
                get {
                    return 2131888443;
                }
            }
            public static int Zone {
                get {
                    return 2131888444;
                }
            }
            public static int ZoneCount {
                get {
                    return 2131888445;
                }
            }
            public static int ZoneNameFormatted {
                get {
                    return 2131888446;
                }
            }
            public static int ZoneZero {
                get {
                    return 2131888447;
                }
            }
            public static int Zone_No_Roofvanish_Default_Name {
                get {
                    return 2131888448;
                }
            }
            public static int Zone_With_Roofvanish_Default_Name {
                get {
                    return 2131888449;
                }
            }
            public static int ZonesCount {
                get {
                    return 2131888450;
                }
            }
            public static int _2zones_w_thermistat {
                get {
                    return 2131888451;
                }
            }
            public static int _7_Days {
                get {
                    return 2131888452;
                }
            }
            public static int abort {
                get {
                    return 2131888453;
                }
            }
            public static int abort_pairing_procedure {
                get {
                    return 2131888454;
                }
            }
            public static int about_free_energy {
                get {
                    return 2131888455;
                }
            }
            public static int action_cancel {
                get {
                    return 2131888456;
                }
            }
            public static int action_ok {
                get {
                    return 2131888457;
                }
            }
            public static int active {
                get {
                    return 2131888458;
                }
            }
            public static int admin1 {
                get {
                    return 2131888459;
                }
            }
            public static int admin2 {
                get {
                    return 2131888460;
                }
            }
            public static int advanced_settings {
                get {
                    return 2131888461;
                }
            }
            public static int alert_content_optimum_start_summer {
                get {
                    return 2131888462;
                }
            }
            public static int alert_title_optimum_start {
                get {
                    return 2131888463;
                }
            }
            public static int all_yo_in {
                get {
                    return 2131888464;
                }
            }
            public static int anticampinto {
                get {
                    return 2131888465;
                }
            }
            public static int anticapinto_is_the {
                get {
                    return 2131888466;
                }
            }
            public static int app_hide {
                get {
                    return 2131888467;
                }
            }
            public static int app_name {
                get {
                    return 2131888468;
                }
            }
            public static int appdescription {
                get {
                    return 2131888469;
                }
            }
            public static int appt_changeHolidayUntilDate {
                get {
                    return 2131888470;
                }
            }
            public static int attiva {
                get {
                    return 2131888471;
                }
            }
            public static int auth_CountryNotAvailable {
                get {
                    return 2131888472;
                }
            }
            public static int auth_PleaseInsertAddress {
                get {
                    return 2131888473;
                }
            }
            public static int auth_PleaseInsertCountry {
                get {
                    return 2131888474;
                }
            }
            public static int b_switched_to_off {
                get {
                    return 2131888475;
                }
            }
            public static int back {
                get {
                    return 2131888476;
                }
            }
            public static int big_flues {
                get {
                    return 2131888477;
                }
            }
            public static int boilerFaultCodeHistoryClear {
                get {
                    return 2131888478;
                }
            }
            public static int boilerFaultCodeHistoryLine1 {
                get {
                    return 2131888479;
                }
            }
            public static int boilerPumpControl {
                get {
                    return 2131888480;
                }
            }
            public static int boiler_diagnostics {
                get {
                    return 2131888481;
                }
            }
            public static int boost {
                get {
                    return 2131888482;
                }
            }
            public static int bsb_fragment_cooling {
                get {
                    return 2131888483;
                }
            }
            public static int btnHide {
                get {
                    return 2131888484;
                }
            }
            public static int btnOk {
                get {
                    return 2131888485;
                }
            }
            public static int btnSaveMyProg {
                get {
                    return 2131888486;
                }
            }
            public static int btn_Cancel {
                get {
                    return 2131888487;
                }
            }
            public static int btn_delete_crm_installer {
                get {
                    return 2131888488;
                }
            }
            public static int btn_hide_request {
                get {
                    return 2131888489;
                }
            }
            public static int btn_show_password {
                get {
                    return 2131888490;
                }
            }
            public static int burning_designed_for_you {
                get {
                    return 2131888491;
                }
            }
            public static int cancel {
                get {
                    return 2131888492;
                }
            }
            public static int cancellation_ok {
                get {
                    return 2131888493;
                }
            }
            public static int chFlowSetpointTemp {
                get {
                    return 2131888494;
                }
            }
            public static int chFlowTemp {
                get {
                    return 2131888495;
                }
            }
            public static int chReturnTemp {
                get {
                    return 2131888496;
                }
            }
            public static int chRunningHours {
                get {
                    return 2131888497;
                }
            }
            public static int ch_hotMessage {
                get {
                    return 2131888498;
                }
            }
            public static int ch_zone_name_general {
                get {
                    return 2131888499;
                }
            }
            public static int changeover {
                get {
                    return 2131888500;
                }
            }
            public static int chk_never_show_again {
                get {
                    return 2131888501;
                }
            }
            public static int chooseYourHouseTitle {
                get {
                    return 2131888502;
                }
            }
            public static int choose_country {
                get {
                    return 2131888503;
                }
            }
            public static int city {
                get {
                    return 2131888504;
                }
            }
            public static int close {
                get {
                    return 2131888505;
                }
            }
            public static int cmd_abort {
                get {
                    return 2131888506;
                }
            }
            public static int comando_non_eseguito {
                get {
                    return 2131888507;
                }
            }
            public static int commandUnavailableGuestUser {
                get {
                    return 2131888508;
                }
            }
            public static int commandeNotAllowedForZoneMan {
                get {
                    return 2131888509;
                }
            }
            public static int common_Holidays {
                get {
                    return 2131888510;
                }
            }
            public static int common_active {
                get {
                    return 2131888511;
                }
            }
            public static int common_cancel {
                get {
                    return 2131888512;
                }
            }
            public static int common_confirm {
                get {
                    return 2131888513;
                }
            }
            public static int common_inactive {
                get {
                    return 2131888514;
                }
            }
            public static int common_infoDemoMode {
                get {
                    return 2131888515;
                }
            }
            public static int common_menu_settings {
                get {
                    return 2131888516;
                }
            }
            public static int common_ok {
                get {
                    return 2131888517;
                }
            }
            public static int communication_timeout {
                get {
                    return 2131888518;
                }
            }
            public static int complete_using_smartapp {
                get {
                    return 2131888519;
                }
            }
            public static int con_meteringSensorOffDisclaimer2 {
                get {
                    return 2131888520;
                }
            }
            public static int con_technical_disclaimer {
                get {
                    return 2131888521;
                }
            }
            public static int con_trend_consumption_title {
                get {
                    return 2131888522;
                }
            }
            public static int configuration_efficiency_detail {
                get {
                    return 2131888523;
                }
            }
            public static int configuration_efficiency_title {
                get {
                    return 2131888524;
                }
            }
            public static int configuration_less_comfort_body {
                get {
                    return 2131888525;
                }
            }
            public static int configuration_less_comfort_title {
                get {
                    return 2131888526;
                }
            }
            public static int configuration_less_heating_body {
                get {
                    return 2131888527;
                }
            }
            public static int configuration_less_heating_title {
                get {
                    return 2131888528;
                }
            }
            public static int configuration_more_comfort_body {
                get {
                    return 2131888529;
                }
            }
            public static int configuration_more_comfort_title {
                get {
                    return 2131888530;
                }
            }
            public static int configuration_same_body {
                get {
                    return 2131888531;
                }
            }
            public static int configuration_same_title {
                get {
                    return 2131888532;
                }
            }
            public static int confirm_active_plant_holiday {
                get {
                    return 2131888533;
                }
            }
            public static int confirm_active_plant_permanently_off {
                get {
                    return 2131888534;
                }
            }
            public static int confirm_active_plant_permanently_off_message {
                get {
                    return 2131888535;
                }
            }
            public static int confirm_button {
                get {
                    return 2131888536;
                }
            }
            public static int confirm_geofencing_on {
                get {
                    return 2131888537;
                }
            }
            public static int confirm_restore_plant_program {
                get {
                    return 2131888538;
                }
            }
            public static int confirm_restore_plant_program_message {
                get {
                    return 2131888539;
                }
            }
            public static int const_AlwaysOnScenario {
                get {
                    return 2131888540;
                }
            }
            public static int const_FamilyScenario {
                get {
                    return 2131888541;
                }
            }
            public static int const_MiddayScenario {
                get {
                    return 2131888542;
                }
            }
            public static int const_NoLunchScenario {
                get {
                    return 2131888543;
                }
            }
            public static int const_text_prog_status_comfort {
                get {
                    return 2131888544;
                }
            }
            public static int const_text_prog_status_dhw_off {
                get {
                    return 2131888545;
                }
            }
            public static int const_text_prog_status_eco {
                get {
                    return 2131888546;
                }
            }
            public static int const_text_prog_status_holiday {
                get {
                    return 2131888547;
                }
            }
            public static int const_text_prog_status_manual {
                get {
                    return 2131888548;
                }
            }
            public static int const_text_prog_status_no_time_prog {
                get {
                    return 2131888549;
                }
            }
            public static int const_text_prog_status_off {
                get {
                    return 2131888550;
                }
            }
            public static int const_text_prog_status_on {
                get {
                    return 2131888551;
                }
            }
            public static int consumption_proactive_saving_toolbar_title {
                get {
                    return 2131888552;
                }
            }
            public static int consumption_vmc_title {
                get {
                    return 2131888553;
                }
            }
            public static int consumptions_donut_label_all {
                get {
                    return 2131888554;
                }
            }
            public static int consumptions_donut_label_ch {
                get {
                    return 2131888555;
                }
            }
            public static int consumptions_donut_label_dhw {
                get {
                    return 2131888556;
                }
            }
            public static int consumptions_donut_label_water {
                get {
                    return 2131888557;
                }
            }
            public static int continue__ {
                get {
                    return 2131888558;
                }
            }
            public static int continue_label {
                get {
                    return 2131888559;
                }
            }
            public static int cpyModeTitle {
                get {
                    return 2131888560;
                }
            }
            public static int create_plant_title {
                get {
                    return 2131888561;
                }
            }
            public static int customLogPopupMessageExpiringSoon {
                get {
                    return 2131888562;
                }
            }
            public static int customLogPopupTitleExpiringSoon {
                get {
                    return 2131888563;
                }
            }
            public static int custom_mode_cutom_commands {
                get {
                    return 2131888564;
                }
            }
            public static int day_configuration_detail {
                get {
                    return 2131888565;
                }
            }
            public static int day_configuration_title {
                get {
                    return 2131888566;
                }
            }
            public static int def_virtzone_name {
                get {
                    return 2131888567;
                }
            }
            public static int def_zone_name {
                get {
                    return 2131888568;
                }
            }
            public static int defaultZoneName {
                get {
                    return 2131888569;
                }
            }
            public static int default_zone_name {
                get {
                    return 2131888570;
                }
            }
            public static int delivery2_subtitle {
                get {
                    return 2131888571;
                }
            }
            public static int delivery2_title {
                get {
                    return 2131888572;
                }
            }
            public static int delivery3_subtitle {
                get {
                    return 2131888573;
                }
            }
            public static int delivery3_title {
                get {
                    return 2131888574;
                }
            }
            public static int delivery4_subtitle {
                get {
                    return 2131888575;
                }
            }
            public static int delivery4_title {
                get {
                    return 2131888576;
                }
            }
            public static int delivery_subtitle {
                get {
                    return 2131888577;
                }
            }
            public static int delivery_title {
                get {
                    return 2131888578;
                }
            }
            public static int demo_disable_zentalio {
                get {
                    return 2131888579;
                }
            }
            public static int depending_on_yo_herin_syste {
                get {
                    return 2131888580;
                }
            }
            public static int derogaDialogBody {
                get {
                    return 2131888581;
                }
            }
            public static int derogaDialogTitle {
                get {
                    return 2131888582;
                }
            }
            public static int deroga_always {
                get {
                    return 2131888583;
                }
            }
            public static int deroga_dialog_message {
                get {
                    return 2131888584;
                }
            }
            public static int deroga_dialog_title {
                get {
                    return 2131888585;
                }
            }
            public static int deroga_expiresOn {
                get {
                    return 2131888586;
                }
            }
            public static int description_NoRecords_ErrorHistory {
                get {
                    return 2131888587;
                }
            }
            public static int desired_virtual_temperature_arround_title {
                get {
                    return 2131888588;
                }
            }
            public static int desired_virtual_temperature_axe_title {
                get {
                    return 2131888589;
                }
            }
            public static int desired_virtual_temperature_body {
                get {
                    return 2131888590;
                }
            }
            public static int desired_virtual_temperature_business_hours_title {
                get {
                    return 2131888591;
                }
            }
            public static int desired_virtual_temperature_changed_title {
                get {
                    return 2131888592;
                }
            }
            public static int desired_virtual_temperature_first_title {
                get {
                    return 2131888593;
                }
            }
            public static int devices_title {
                get {
                    return 2131888594;
                }
            }
            public static int dhwFlowRate {
                get {
                    return 2131888595;
                }
            }
            public static int dhwFlowTemp {
                get {
                    return 2131888596;
                }
            }
            public static int dhwRunningHours {
                get {
                    return 2131888597;
                }
            }
            public static int dhwSetTemp {
                get {
                    return 2131888598;
                }
            }
            public static int dhwSettings_titleComfortTemperature {
                get {
                    return 2131888599;
                }
            }
            public static int dhwSettings_titleEconomyTemperature {
                get {
                    return 2131888600;
                }
            }
            public static int dhwStorageTemperature {
                get {
                    return 2131888601;
                }
            }
            public static int dhw_boost {
                get {
                    return 2131888602;
                }
            }
            public static int dhw_title_classic {
                get {
                    return 2131888603;
                }
            }
            public static int dhw_title_comfort {
                get {
                    return 2131888604;
                }
            }
            public static int dhw_title_eco {
                get {
                    return 2131888605;
                }
            }
            public static int dhw_title_medium {
                get {
                    return 2131888606;
                }
            }
            public static int diag_heat_pump {
                get {
                    return 2131888607;
                }
            }
            public static int diagnostics {
                get {
                    return 2131888608;
                }
            }
            public static int dialogAutoModeConfirm {
                get {
                    return 2131888609;
                }
            }
            public static int dialogAutomaticThermoregulationDisabled {
                get {
                    return 2131888610;
                }
            }
            public static int dialogAutomaticThermoregulationEnabled {
                get {
                    return 2131888611;
                }
            }
            public static int dialogManuallyModeConfirm {
                get {
                    return 2131888612;
                }
            }
            public static int dialog_geofence_removeplant_confirm {
                get {
                    return 2131888613;
                }
            }
            public static int dialog_geofence_removeplant_title {
                get {
                    return 2131888614;
                }
            }
            public static int disattiva {
                get {
                    return 2131888615;
                }
            }
            public static int disattivato {
                get {
                    return 2131888616;
                }
            }
            public static int disclaimer_custom_message_body {
                get {
                    return 2131888617;
                }
            }
            public static int disclaimer_custom_message_title {
                get {
                    return 2131888618;
                }
            }
            public static int discover_with {
                get {
                    return 2131888619;
                }
            }
            public static int diverterValvePos {
                get {
                    return 2131888620;
                }
            }
            public static int dlgConfirmActionTitle {
                get {
                    return 2131888621;
                }
            }
            public static int dlgExitTimeProgUnsaved {
                get {
                    return 2131888622;
                }
            }
            public static int dlgExitUnsavedActionOK {
                get {
                    return 2131888623;
                }
            }
            public static int dlgExitUnsavedTitle {
                get {
                    return 2131888624;
                }
            }
            public static int dlgTimeProgReadOnly {
                get {
                    return 2131888625;
                }
            }
            public static int dlg_go_to_settings {
                get {
                    return 2131888626;
                }
            }
            public static int dlg_ok_bottom {
                get {
                    return 2131888627;
                }
            }
            public static int dlg_remote_control_request_title {
                get {
                    return 2131888628;
                }
            }
            public static int do_not_show_again_button {
                get {
                    return 2131888629;
                }
            }
            public static int dyn_coll_deroga_message {
                get {
                    return 2131888630;
                }
            }
            public static int editHome {
                get {
                    return 2131888631;
                }
            }
            public static int electricityconsumption {
                get {
                    return 2131888632;
                }
            }
            public static int emChRunningHours {
                get {
                    return 2131888633;
                }
            }
            public static int emDhwRunningHours {
                get {
                    return 2131888634;
                }
            }
            public static int energy_efficiency_idea_BK_13_body {
                get {
                    return 2131888635;
                }
            }
            public static int energy_efficiency_idea_BK_13_title {
                get {
                    return 2131888636;
                }
            }
            public static int energy_efficiency_idea_bk14_body {
                get {
                    return 2131888637;
                }
            }
            public static int energy_efficiency_idea_bk14_title {
                get {
                    return 2131888638;
                }
            }
            public static int energy_efficiency_idea_bk15_body {
                get {
                    return 2131888639;
                }
            }
            public static int energy_efficiency_idea_bk15_title {
                get {
                    return 2131888640;
                }
            }
            public static int energy_efficiency_idea_bk16_body {
                get {
                    return 2131888641;
                }
            }
            public static int energy_efficiency_idea_bk16_title {
                get {
                    return 2131888642;
                }
            }
            public static int energy_efficiency_idea_bk17_body {
                get {
                    return 2131888643;
                }
            }
            public static int energy_efficiency_idea_bk17_title {
                get {
                    return 2131888644;
                }
            }
            public static int energy_efficiency_idea_bk18_body {
                get {
                    return 2131888645;
                }
            }
            public static int energy_efficiency_idea_bk18_title {
                get {
                    return 2131888646;
                }
            }
            public static int energy_efficiency_idea_bk1_body {
                get {
                    return 2131888647;
                }
            }
            public static int energy_efficiency_idea_bk1_title {
                get {
                    return 2131888648;
                }
            }
            public static int energy_efficiency_idea_bk2_body {
                get {
                    return 2131888649;
                }
            }
            public static int energy_efficiency_idea_bk2_title {
                get {
                    return 2131888650;
                }
            }
            public static int energy_efficiency_idea_bk3_body {
                get {
                    return 2131888651;
                }
            }
            public static int energy_efficiency_idea_bk3_title {
                get {
                    return 2131888652;
                }
            }
            public static int energy_efficiency_idea_bk4_body {
                get {
                    return 2131888653;
                }
            }
            public static int energy_efficiency_idea_bk4_title {
                get {
                    return 2131888654;
                }
            }
            public static int energy_efficiency_idea_bk5_body {
                get {
                    return 2131888655;
                }
            }
            public static int energy_efficiency_idea_bk5_title {
                get {
                    return 2131888656;
                }
            }
            public static int energy_efficiency_idea_bk6_body {
                get {
                    return 2131888657;
                }
            }
            public static int energy_efficiency_idea_bk6_title {
                get {
                    return 2131888658;
                }
            }
            public static int energy_efficiency_idea_bk7_body {
                get {
                    return 2131888659;
                }
            }
            public static int energy_efficiency_idea_bk7_title {
                get {
                    return 2131888660;
                }
            }
            public static int energy_efficiency_idea_bk8_body {
                get {
                    return 2131888661;
                }
            }
            public static int energy_efficiency_idea_bk8_title {
                get {
                    return 2131888662;
                }
            }
            public static int energy_efficiency_idea_bk9_body {
                get {
                    return 2131888663;
                }
            }
            public static int energy_efficiency_idea_bk9_title {
                get {
                    return 2131888664;
                }
            }
            public static int enery_manag {
                get {
                    return 2131888665;
                }
            }
            public static int enter_plant_gps_coords_home_title {
                get {
                    return 2131888666;
                }
            }
            public static int enter_plant_gps_coords_sub_header {
                get {
                    return 2131888667;
                }
            }
            public static int enter_plant_gps_coords_toast_message {
                get {
                    return 2131888668;
                }
            }
            public static int enter_plant_suggestion_title {
                get {
                    return 2131888669;
                }
            }
            public static int errClientFault {
                get {
                    return 2131888670;
                }
            }
            public static int errClientNetworkFault {
                get {
                    return 2131888671;
                }
            }
            public static int errCommunication {
                get {
                    return 2131888672;
                }
            }
            public static int error {
                get {
                    return 2131888673;
                }
            }
            public static int errorActivity_Title {
                get {
                    return 2131888674;
                }
            }
            public static int errorActivity_TxtErrorCode {
                get {
                    return 2131888675;
                }
            }
            public static int error_CommunicationException {
                get {
                    return 2131888676;
                }
            }
            public static int error_ErrorHistoryFetchFailed {
                get {
                    return 2131888677;
                }
            }
            public static int error_Guest {
                get {
                    return 2131888678;
                }
            }
            public static int error_GuestListFetchFailed {
                get {
                    return 2131888679;
                }
            }
            public static int error_InvalidEmail {
                get {
                    return 2131888680;
                }
            }
            public static int error__no_internet {
                get {
                    return 2131888681;
                }
            }
            public static int error_default_operation {
                get {
                    return 2131888682;
                }
            }
            public static int error_fatal_app_abords {
                get {
                    return 2131888683;
                }
            }
            public static int error_scheduled_operation {
                get {
                    return 2131888684;
                }
            }
            public static int error_zone_target_operation {
                get {
                    return 2131888685;
                }
            }
            public static int ev_menu_operative_mode {
                get {
                    return 2131888686;
                }
            }
            public static int exception_task_cancelled {
                get {
                    return 2131888687;
                }
            }
            public static int fill_profile_title {
                get {
                    return 2131888688;
                }
            }
            public static int fireplace_update_active_until {
                get {
                    return 2131888689;
                }
            }
            public static int fireplace_update_active_until_title {
                get {
                    return 2131888690;
                }
            }
            public static int flameSensor {
                get {
                    return 2131888691;
                }
            }
            public static int flame_fan_info_dialog_title {
                get {
                    return 2131888692;
                }
            }
            public static int flame_fan_info_message {
                get {
                    return 2131888693;
                }
            }
            public static int flues_and_looks {
                get {
                    return 2131888694;
                }
            }
            public static int four_nareep {
                get {
                    return 2131888695;
                }
            }
            public static int free_energy {
                get {
                    return 2131888696;
                }
            }
            public static int gasPower {
                get {
                    return 2131888697;
                }
            }
            public static int gasconsumption {
                get {
                    return 2131888698;
                }
            }
            public static int gatewayNotReachable {
                get {
                    return 2131888699;
                }
            }
            public static int general_error_saving_user_preferences {
                get {
                    return 2131888700;
                }
            }
            public static int general_no {
                get {
                    return 2131888701;
                }
            }
            public static int general_yes {
                get {
                    return 2131888702;
                }
            }
            public static int generic_progress {
                get {
                    return 2131888703;
                }
            }
            public static int geofenceHighLevelDescription {
                get {
                    return 2131888704;
                }
            }
            public static int geofenceLowLevelDescription {
                get {
                    return 2131888705;
                }
            }
            public static int geofenceMediumLevelDescription {
                get {
                    return 2131888706;
                }
            }
            public static int geofenceMonitoredDevicesTitle {
                get {
                    return 2131888707;
                }
            }
            public static int geofence_monitoredDevices_track {
                get {
                    return 2131888708;
                }
            }
            public static int geofence_switch_willchange {
                get {
                    return 2131888709;
                }
            }
            public static int geofencing {
                get {
                    return 2131888710;
                }
            }
            public static int geofencing_deroga_text {
                get {
                    return 2131888711;
                }
            }
            public static int geofencing_disattivata {
                get {
                    return 2131888712;
                }
            }
            public static int geofencing_st_attiva {
                get {
                    return 2131888713;
                }
            }
            public static int geofencing_st_inattiva {
                get {
                    return 2131888714;
                }
            }
            public static int geofencing_subtitle {
                get {
                    return 2131888715;
                }
            }
            public static int geofencing_using_home_position {
                get {
                    return 2131888716;
                }
            }
            public static int geofencing_using_mobile_position {
                get {
                    return 2131888717;
                }
            }
            public static int get_you_comfortable {
                get {
                    return 2131888718;
                }
            }
            public static int global_NetworkUnreachable {
                get {
                    return 2131888719;
                }
            }
            public static int global_OperationCanceled {
                get {
                    return 2131888720;
                }
            }
            public static int global_OperationFailed {
                get {
                    return 2131888721;
                }
            }
            public static int global_confirm {
                get {
                    return 2131888722;
                }
            }
            public static int guided_zones_normal {
                get {
                    return 2131888723;
                }
            }
            public static int guided_zones_virt {
                get {
                    return 2131888724;
                }
            }
            public static int gw_registration_service {
                get {
                    return 2131888725;
                }
            }
            public static int hc_title_temperature_range {
                get {
                    return 2131888726;
                }
            }
            public static int heatingCircuitPressure {
                get {
                    return 2131888727;
                }
            }
            public static int heatingPumpMode {
                get {
                    return 2131888728;
                }
            }
            public static int heating_by_zones_detail {
                get {
                    return 2131888729;
                }
            }
            public static int heating_by_zones_title {
                get {
                    return 2131888730;
                }
            }
            public static int heating_devices_meteringStatistics_boilerWidget_totalElectricityConsumption {
                get {
                    return 2131888731;
                }
            }
            public static int heating_devices_meteringStatistics_cookingWidget_gasConsumptionWidget_title {
                get {
                    return 2131888732;
                }
            }
            public static int heating_devices_meteringStatistics_electricity {
                get {
                    return 2131888733;
                }
            }
            public static int heating_devices_meteringStatistics_generated {
                get {
                    return 2131888734;
                }
            }
            public static int heatrecovery {
                get {
                    return 2131888735;
                }
            }
            public static int holiday_expiresOn {
                get {
                    return 2131888736;
                }
            }
            public static int holiday_label_Disable {
                get {
                    return 2131888737;
                }
            }
            public static int holiday_label_active {
                get {
                    return 2131888738;
                }
            }
            public static int holiday_label_title {
                get {
                    return 2131888739;
                }
            }
            public static int holiday_toolbarTitle_holidaylist {
                get {
                    return 2131888740;
                }
            }
            public static int home_ZigbeeActive_DisclaimerMessage {
                get {
                    return 2131888741;
                }
            }
            public static int home_ZigbeeActive_DisclaimerTitle {
                get {
                    return 2131888742;
                }
            }
            public static int home_deroga_proposed_body {
                get {
                    return 2131888743;
                }
            }
            public static int home_deroga_proposed_title {
                get {
                    return 2131888744;
                }
            }
            public static int home_fan_flame_info {
                get {
                    return 2131888745;
                }
            }
            public static int home_fan_flame_info_title {
                get {
                    return 2131888746;
                }
            }
            public static int home_flame_fan_disclaimer {
                get {
                    return 2131888747;
                }
            }
            public static int home_flame_fan_info_text {
                get {
                    return 2131888748;
                }
            }
            public static int home_holiday_until_ {
                get {
                    return 2131888749;
                }
            }
            public static int home_look_monthly_report_message {
                get {
                    return 2131888750;
                }
            }
            public static int home_outdoor_temperature {
                get {
                    return 2131888751;
                }
            }
            public static int home_thermo_comunication_active_name {
                get {
                    return 2131888752;
                }
            }
            public static int home_turn_on_plant_pName {
                get {
                    return 2131888753;
                }
            }
            public static int home_warning_vacation {
                get {
                    return 2131888754;
                }
            }
            public static int home_zone_access_control_time_left_value {
                get {
                    return 2131888755;
                }
            }
            public static int home_zone_next_program_next_temp_off {
                get {
                    return 2131888756;
                }
            }
            public static int home_zone_next_program_next_temp_on {
                get {
                    return 2131888757;
                }
            }
            public static int home_zone_next_program_until {
                get {
                    return 2131888758;
                }
            }
            public static int homepage {
                get {
                    return 2131888759;
                }
            }
            public static int hoursBurnerOnCh {
                get {
                    return 2131888760;
                }
            }
            public static int hoursBurnerOnDhw {
                get {
                    return 2131888761;
                }
            }
            public static int how_to_achuete_comfort {
                get {
                    return 2131888762;
                }
            }
            public static int hpActualCompressorFrequency {
                get {
                    return 2131888763;
                }
            }
            public static int hpCoolingHours {
                get {
                    return 2131888764;
                }
            }
            public static int hpDefrostHours {
                get {
                    return 2131888765;
                }
            }
            public static int hpOnCycles {
                get {
                    return 2131888766;
                }
            }
            public static int hpRunningHours {
                get {
                    return 2131888767;
                }
            }
            public static int hp_dhw {
                get {
                    return 2131888768;
                }
            }
            public static int hyb_tank_charging_augmented {
                get {
                    return 2131888769;
                }
            }
            public static int hyb_tank_charging_normal {
                get {
                    return 2131888770;
                }
            }
            public static int hyb_tank_charging_smart {
                get {
                    return 2131888771;
                }
            }
            public static int hybridEnergyManagerStatus {
                get {
                    return 2131888772;
                }
            }
            public static int hybridHpBoilBothOnRunningHours {
                get {
                    return 2131888773;
                }
            }
            public static int hybridHpHeatingRunningHours {
                get {
                    return 2131888774;
                }
            }
            public static int imperial_gal {
                get {
                    return 2131888775;
                }
            }
            public static int infoCommunicationWasCancelled {
                get {
                    return 2131888776;
                }
            }
            public static int infoPlantNotFound {
                get {
                    return 2131888777;
                }
            }
            public static int info_delete_scenario_error {
                get {
                    return 2131888778;
                }
            }
            public static int installation {
                get {
                    return 2131888779;
                }
            }
            public static int internet_connection_missing {
                get {
                    return 2131888780;
                }
            }
            public static int internet_not_reachable {
                get {
                    return 2131888781;
                }
            }
            public static int interneterror {
                get {
                    return 2131888782;
                }
            }
            public static int label_acceptable {
                get {
                    return 2131888783;
                }
            }
            public static int label_available {
                get {
                    return 2131888784;
                }
            }
            public static int lb_Device_SUFFIX {
                get {
                    return 2131888785;
                }
            }
            public static int lblCancel {
                get {
                    return 2131888786;
                }
            }
            public static int lblError502TitleValue {
                get {
                    return 2131888787;
                }
            }
            public static int lbl_chr_temp {
                get {
                    return 2131888788;
                }
            }
            public static int lbl_comfort_temp {
                get {
                    return 2131888789;
                }
            }
            public static int lbl_comfort_title {
                get {
                    return 2131888790;
                }
            }
            public static int lbl_reduced_temp {
                get {
                    return 2131888791;
                }
            }
            public static int lbl_rs_temp {
                get {
                    return 2131888792;
                }
            }
            public static int learning_title {
                get {
                    return 2131888793;
                }
            }
            public static int linguo_hybrid {
                get {
                    return 2131888794;
                }
            }
            public static int locationSearchTitle {
                get {
                    return 2131888795;
                }
            }
            public static int logout_error {
                get {
                    return 2131888796;
                }
            }
            public static int mantainm_planned_subtitle_cfx {
                get {
                    return 2131888797;
                }
            }
            public static int mantainm_planned_title {
                get {
                    return 2131888798;
                }
            }
            public static int measure_hotwater {
                get {
                    return 2131888799;
                }
            }
            public static int medium_font_face {
                get {
                    return 2131888800;
                }
            }
            public static int medium_priority_ {
                get {
                    return 2131888801;
                }
            }
            public static int menu_smart_function_title {
                get {
                    return 2131888802;
                }
            }
            public static int message_GatewayUnreachable {
                get {
                    return 2131888803;
                }
            }
            public static int message_OperationCancelled {
                get {
                    return 2131888804;
                }
            }
            public static int messaggio_attivazione_p_inghia {
                get {
                    return 2131888805;
                }
            }
            public static int meter_energy_title {
                get {
                    return 2131888806;
                }
            }
            public static int meter_kwh {
                get {
                    return 2131888807;
                }
            }
            public static int meter_solar_title {
                get {
                    return 2131888808;
                }
            }
            public static int meter_water_title {
                get {
                    return 2131888809;
                }
            }
            public static int model_galevo {
                get {
                    return 2131888810;
                }
            }
            public static int model_hybrid {
                get {
                    return 2131888811;
                }
            }
            public static int monitor_your_temperat {
                get {
                    return 2131888812;
                }
            }
            public static int more_assistance_title {
                get {
                    return 2131888813;
                }
            }
            public static int more_tips_consumption_reduced {
                get {
                    return 2131888814;
                }
            }
            public static int mp_popup_MaintenanceScheduled_body {
                get {
                    return 2131888815;
                }
            }
            public static int mp_popup_MaintenanceScheduled_title {
                get {
                    return 2131888816;
                }
            }
            public static int mp_popup_btnOk {
                get {
                    return 2131888817;
                }
            }
            public static int msg_CannotSetZone {
                get {
                    return 2131888818;
                }
            }
            public static int msg_EnableLocalization {
                get {
                    return 2131888819;
                }
            }
            public static int msg_EnergyOpsNotProcessed {
                get {
                    return 2131888820;
                }
            }
            public static int msg_InternetUnreachable {
                get {
                    return 2131888821;
                }
            }
            public static int msg_Internet_required {
                get {
                    return 2131888822;
                }
            }
            public static int msg_Rest_oper_not_sent {
                get {
                    return 2131888823;
                }
            }
            public static int msg_Wait_time_out {
                get {
                    return 2131888824;
                }
            }
            public static int msg_butane_propane_mix {
                get {
                    return 2131888825;
                }
            }
            public static int msg_gas_energy_calory {
                get {
                    return 2131888826;
                }
            }
            public static int msg_gas_energy_gigajoule {
                get {
                    return 2131888827;
                }
            }
            public static int msg_gas_energy_kilojoule {
                get {
                    return 2131888828;
                }
            }
            public static int msg_gas_energy_kilowatt {
                get {
                    return 2131888829;
                }
            }
            public static int msg_gas_energy_kilowatthour {
                get {
                    return 2131888830;
                }
            }
            public static int msg_gas_energy_megajoule {
                get {
                    return 2131888831;
                }
            }
            public static int msg_gas_energy_megawatt {
                get {
                    return 2131888832;
                }
            }
            public static int msg_gas_energy_megawatthour {
                get {
                    return 2131888833;
                }
            }
            public static int msg_lng_13_4_Mj_sm3 {
                get {
                    return 2131888834;
                }
            }
            public static int msg_lng_15_0_Mj_sm3 {
                get {
                    return 2131888835;
                }
            }
            public static int msg_natural_gas_i {
                get {
                    return 2131888836;
                }
            }
            public static int msg_natural_gas_ii {
                get {
                    return 2131888837;
                }
            }
            public static int msg_no_web_connected {
                get {
                    return 2131888838;
                }
            }
            public static int msg_plants_loading_canceled {
                get {
                    return 2131888839;
                }
            }
            public static int msg_raldetra_InternetUnreachableError {
                get {
                    return 2131888840;
                }
            }
            public static int msg_raldetra_ServerError {
                get {
                    return 2131888841;
                }
            }
            public static int msg_raldetra_UnexpectedErrorOccurred {
                get {
                    return 2131888842;
                }
            }
            public static int msg_reduced_temp_lower_than_comfort_temp {
                get {
                    return 2131888843;
                }
            }
            public static int msg_temp_will_be_shown_outside_green_mode {
                get {
                    return 2131888844;
                }
            }
            public static int navigating_the_status {
                get {
                    return 2131888845;
                }
            }
            public static int nearest_to_now {
                get {
                    return 2131888846;
                }
            }
            public static int nearest_to_today {
                get {
                    return 2131888847;
                }
            }
            public static int new_end_date_custom_smartFunction_popup {
                get {
                    return 2131888848;
                }
            }
            public static int new_unable_to_change_settings_title {
                get {
                    return 2131888849;
                }
            }
            public static int night_configuration_detail {
                get {
                    return 2131888850;
                }
            }
            public static int night_configuration_title {
                get {
                    return 2131888851;
                }
            }
            public static int noCAT_ItaGame_buttonTitle {
                get {
                    return 2131888852;
                }
            }
            public static int noCAT_ItaGame_description {
                get {
                    return 2131888853;
                }
            }
            public static int noCAT_ItaGame_title {
                get {
                    return 2131888854;
                }
            }
            public static int noCAT_TempShow_buttonTitle {
                get {
                    return 2131888855;
                }
            }
            public static int noCAT_TempShow_description {
                get {
                    return 2131888856;
                }
            }
            public static int noCAT_TempShow_title {
                get {
                    return 2131888857;
                }
            }
            public static int noInternetTimeProgFieldUpdate {
                get {
                    return 2131888858;
                }
            }
            public static int no_name {
                get {
                    return 2131888859;
                }
            }
            public static int notification_geofencing_body {
                get {
                    return 2131888860;
                }
            }
            public static int notification_geofencing_title {
                get {
                    return 2131888861;
                }
            }
            public static int notifyFailedOperationText {
                get {
                    return 2131888862;
                }
            }
            public static int offline_mode_disconnected {
                get {
                    return 2131888863;
                }
            }
            public static int ok {
                get {
                    return 2131888864;
                }
            }
            public static int ok_button {
                get {
                    return 2131888865;
                }
            }
            public static int ok_dialog {
                get {
                    return 2131888866;
                }
            }
            public static int oldParing_title_plantRegistration {
                get {
                    return 2131888867;
                }
            }
            public static int one_last_step_title {
                get {
                    return 2131888868;
                }
            }
            public static int one_otestits_control {
                get {
                    return 2131888869;
                }
            }
            public static int onemonth {
                get {
                    return 2131888870;
                }
            }
            public static int oneyear {
                get {
                    return 2131888871;
                }
            }
            public static int operation_calibrate_heating_flow {
                get {
                    return 2131888872;
                }
            }
            public static int operation_canceled {
                get {
                    return 2131888873;
                }
            }
            public static int operation_change_advanced_data {
                get {
                    return 2131888874;
                }
            }
            public static int operation_change_comfort_temperature {
                get {
                    return 2131888875;
                }
            }
            public static int operation_change_cooling_mode {
                get {
                    return 2131888876;
                }
            }
            public static int operation_change_dhw_comfort_temperature {
                get {
                    return 2131888877;
                }
            }
            public static int operation_change_dhw_mode {
                get {
                    return 2131888878;
                }
            }
            public static int operation_change_dhw_reduced_temperature {
                get {
                    return 2131888879;
                }
            }
            public static int operation_change_heating_flow_temperature {
                get {
                    return 2131888880;
                }
            }
            public static int operation_change_heating_mode {
                get {
                    return 2131888881;
                }
            }
            public static int operation_change_holiday_mode {
                get {
                    return 2131888882;
                }
            }
            public static int operation_change_plant_mode {
                get {
                    return 2131888883;
                }
            }
            public static int operation_change_power {
                get {
                    return 2131888884;
                }
            }
            public static int operation_change_reduced_temperature {
                get {
                    return 2131888885;
                }
            }
            public static int operation_change_thermoregulation {
                get {
                    return 2131888886;
                }
            }
            public static int operation_change_time_prog_40 {
                get {
                    return 2131888887;
                }
            }
            public static int operation_change_time_prog_8 {
                get {
                    return 2131888888;
                }
            }
            public static int operation_change_time_zone {
                get {
                    return 2131888889;
                }
            }
            public static int operation_change_zone_boost {
                get {
                    return 2131888890;
                }
            }
            public static int operation_change_zone_comfort_temperature {
                get {
                    return 2131888891;
                }
            }
            public static int operation_change_zone_desired_temperature {
                get {
                    return 2131888892;
                }
            }
            public static int operation_change_zone_mode {
                get {
                    return 2131888893;
                }
            }
            public static int operation_change_zone_name {
                get {
                    return 2131888894;
                }
            }
            public static int operation_change_zone_reduced_temperature {
                get {
                    return 2131888895;
                }
            }
            public static int operation_change_zone_time_prog {
                get {
                    return 2131888896;
                }
            }
            public static int operation_clear_faults {
                get {
                    return 2131888897;
                }
            }
            public static int operation_costs_update_runtime_data {
                get {
                    return 2131888898;
                }
            }
            public static int operation_deroga {
                get {
                    return 2131888899;
                }
            }
            public static int operation_enable_disable_zone {
                get {
                    return 2131888900;
                }
            }
            public static int operation_fetch_consumptions {
                get {
                    return 2131888901;
                }
            }
            public static int operation_fetch_device_data {
                get {
                    return 2131888902;
                }
            }
            public static int operation_fetch_device_features {
                get {
                    return 2131888903;
                }
            }
            public static int operation_fetch_electrical_power_data {
                get {
                    return 2131888904;
                }
            }
            public static int operation_fetch_energy_account {
                get {
                    return 2131888905;
                }
            }
            public static int operation_fetch_plant_data {
                get {
                    return 2131888906;
                }
            }
            public static int operation_fetch_reports_data {
                get {
                    return 2131888907;
                }
            }
            public static int operation_fetch_stats {
                get {
                    return 2131888908;
                }
            }
            public static int operation_fetch_ventilation_chart {
                get {
                    return 2131888909;
                }
            }
            public static int operation_frost_protection_off {
                get {
                    return 2131888910;
                }
            }
            public static int operation_frost_protection_on {
                get {
                    return 2131888911;
                }
            }
            public static int operation_generate_debug_log {
                get {
                    return 2131888912;
                }
            }
            public static int operation_histogram_data {
                get {
                    return 2131888913;
                }
            }
            public static int operation_load_device_inputs {
                get {
                    return 2131888914;
                }
            }
            public static int operation_load_ele_params {
                get {
                    return 2131888915;
                }
            }
            public static int operation_load_raldetra_menu {
                get {
                    return 2131888916;
                }
            }
            public static int operation_menu_item_01 {
                get {
                    return 2131888917;
                }
            }
            public static int operation_menu_item_02 {
                get {
                    return 2131888918;
                }
            }
            public static int operation_menu_item_05 {
                get {
                    return 2131888919;
                }
            }
            public static int operation_outdoor_temperature_slope {
                get {
                    return 2131888920;
                }
            }
            public static int operation_outdoor_temperature_switch_point {
                get {
                    return 2131888921;
                }
            }
            public static int operation_reload_dhw {
                get {
                    return 2131888922;
                }
            }
            public static int operation_save_antilegionella_freq {
                get {
                    return 2131888923;
                }
            }
            public static int operation_save_antilegionella_on_off {
                get {
                    return 2131888924;
                }
            }
            public static int operation_save_antilegionella_temp {
                get {
                    return 2131888925;
                }
            }
            public static int operation_save_automatic_thermoregulation {
                get {
                    return 2131888926;
                }
            }
            public static int operation_save_boost {
                get {
                    return 2131888927;
                }
            }
            public static int operation_save_hybrid_mode {
                get {
                    return 2131888928;
                }
            }
            public static int operation_save_quiet {
                get {
                    return 2131888929;
                }
            }
            public static int operation_save_tank_charge_mode {
                get {
                    return 2131888930;
                }
            }
            public static int operation_save_ventilation_boost {
                get {
                    return 2131888931;
                }
            }
            public static int operation_save_ventilation_cov {
                get {
                    return 2131888932;
                }
            }
            public static int operation_save_ventilation_humidity {
                get {
                    return 2131888933;
                }
            }
            public static int operation_save_ventilation_immediate_boost {
                get {
                    return 2131888934;
                }
            }
            public static int operation_save_ventilation_speeds {
                get {
                    return 2131888935;
                }
            }
            public static int operation_save_vmc_boost {
                get {
                    return 2131888936;
                }
            }
            public static int operation_save_vmc_cov {
                get {
                    return 2131888937;
                }
            }
            public static int operation_save_vmc_immediate_boost {
                get {
                    return 2131888938;
                }
            }
            public static int operation_setup_time_prog_40 {
                get {
                    return 2131888939;
                }
            }
            public static int operation_setup_time_prog_8 {
                get {
                    return 2131888940;
                }
            }
            public static int operation_slp_toggle_pre_heating {
                get {
                    return 2131888941;
                }
            }
            public static int operation_switch_zone {
                get {
                    return 2131888942;
                }
            }
            public static int operation_update_deroga {
                get {
                    return 2131888943;
                }
            }
            public static int operation_update_time_prog_menu_data {
                get {
                    return 2131888944;
                }
            }
            public static int optimum_start_text {
                get {
                    return 2131888945;
                }
            }
            public static int optimum_start_title {
                get {
                    return 2131888946;
                }
            }
            public static int outsideTemp {
                get {
                    return 2131888947;
                }
            }
            public static int outsideTempInternet {
                get {
                    return 2131888948;
                }
            }
            public static int p_inghia_smart_subtitle {
                get {
                    return 2131888949;
                }
            }
            public static int p_inghia_smart_title {
                get {
                    return 2131888950;
                }
            }
            public static int paring_backmsg {
                get {
                    return 2131888951;
                }
            }
            public static int paring_backmsg_backtobeginning {
                get {
                    return 2131888952;
                }
            }
            public static int paring_title {
                get {
                    return 2131888953;
                }
            }
            public static int plantMenuActivity_ItemSelectMeasuringSystem {
                get {
                    return 2131888954;
                }
            }
            public static int plantMenuActivity_TypeClick_SelectMeasuringSystem {
                get {
                    return 2131888955;
                }
            }
            public static int plantMode_AutomaticConfirm {
                get {
                    return 2131888956;
                }
            }
            public static int plantMode_MidConfirm {
                get {
                    return 2131888957;
                }
            }
            public static int plantMode_OffConfirm {
                get {
                    return 2131888958;
                }
            }
            public static int plantMode_SummerConfirm {
                get {
                    return 2131888959;
                }
            }
            public static int plantMode_WinterConfirm {
                get {
                    return 2131888960;
                }
            }
            public static int plant_holiday_activate_now {
                get {
                    return 2131888961;
                }
            }
            public static int popup_Info {
                get {
                    return 2131888962;
                }
            }
            public static int popup_close {
                get {
                    return 2131888963;
                }
            }
            public static int popup_title_error {
                get {
                    return 2131888964;
                }
            }
            public static int popup_title_virmationer {
                get {
                    return 2131888965;
                }
            }
            public static int preset_seasonal_enter {
                get {
                    return 2131888966;
                }
            }
            public static int pressureBBMSCounterString {
                get {
                    return 2131888967;
                }
            }
            public static int pressure_cause_subtitle {
                get {
                    return 2131888968;
                }
            }
            public static int pressure_cause_title {
                get {
                    return 2131888969;
                }
            }
            public static int pressure_causes2_subtitle {
                get {
                    return 2131888970;
                }
            }
            public static int pressure_causes2_title {
                get {
                    return 2131888971;
                }
            }
            public static int pressure_lowpressure_subtitle {
                get {
                    return 2131888972;
                }
            }
            public static int pressure_lowpressure_title {
                get {
                    return 2131888973;
                }
            }
            public static int pressure_pressure_in_plant2_subtitle {
                get {
                    return 2131888974;
                }
            }
            public static int pressure_pressure_in_plant2_title {
                get {
                    return 2131888975;
                }
            }
            public static int pressure_pressure_in_plant_subtitle {
                get {
                    return 2131888976;
                }
            }
            public static int pressure_pressure_in_plant_title {
                get {
                    return 2131888977;
                }
            }
            public static int pressure_warning_countries_other_subtitle {
                get {
                    return 2131888978;
                }
            }
            public static int pressure_warning_countries_other_subtitle_setblue {
                get {
                    return 2131888979;
                }
            }
            public static int pressure_wel_prediction_subtitle {
                get {
                    return 2131888980;
                }
            }
            public static int pressure_wel_prediction_title {
                get {
                    return 2131888981;
                }
            }
            public static int pressurebbms_warning_countries_other_title {
                get {
                    return 2131888982;
                }
            }
            public static int pressurebbms_wizard_title {
                get {
                    return 2131888983;
                }
            }
            public static int proactive_saving_collapser {
                get {
                    return 2131888984;
                }
            }
            public static int proactive_saving_dhw_body {
                get {
                    return 2131888985;
                }
            }
            public static int proactive_saving_expander {
                get {
                    return 2131888986;
                }
            }
            public static int proactive_saving_heating_info {
                get {
                    return 2131888987;
                }
            }
            public static int proactive_saving_prog_body {
                get {
                    return 2131888988;
                }
            }
            public static int proactive_saving_prog_body_plus {
                get {
                    return 2131888989;
                }
            }
            public static int profileActivity_ToolbarTitle {
                get {
                    return 2131888990;
                }
            }
            public static int program_save {
                get {
                    return 2131888991;
                }
            }
            public static int program_will_be_activated {
                get {
                    return 2131888992;
                }
            }
            public static int programming_comfort_2_subtitle {
                get {
                    return 2131888993;
                }
            }
            public static int programming_comfort_2_title {
                get {
                    return 2131888994;
                }
            }
            public static int progress__saving_new_settings {
                get {
                    return 2131888995;
                }
            }
            public static int progress_wizard {
                get {
                    return 2131888996;
                }
            }
            public static int prompt_enter_admin1 {
                get {
                    return 2131888997;
                }
            }
            public static int prompt_enter_admin2 {
                get {
                    return 2131888998;
                }
            }
            public static int prompt_enter_city {
                get {
                    return 2131888999;
                }
            }
            public static int query_AcceptLocalization {
                get {
                    return 2131889000;
                }
            }
            public static int query_Brand {
                get {
                    return 2131889001;
                }
            }
            public static int query_DeclineLocalization {
                get {
                    return 2131889002;
                }
            }
            public static int raises {
                get {
                    return 2131889003;
                }
            }
            public static int request_cancelled {
                get {
                    return 2131889004;
                }
            }
            public static int resistance_state {
                get {
                    return 2131889005;
                }
            }
            public static int resources_string_copy_prog_day_title {
                get {
                    return 2131889006;
                }
            }
            public static int room {
                get {
                    return 2131889007;
                }
            }
            public static int s_BufferSchedulePriorityEnabled {
                get {
                    return 2131889008;
                }
            }
            public static int s_Thermoregulation {
                get {
                    return 2131889009;
                }
            }
            public static int s_max_dhw_set_temp_description {
                get {
                    return 2131889010;
                }
            }
            public static int s_menu_dhw {
                get {
                    return 2131889011;
                }
            }
            public static int s_prg_OnlyCooling {
                get {
                    return 2131889012;
                }
            }
            public static int s_prg_OnlyHeating {
                get {
                    return 2131889013;
                }
            }
            public static int s_prg_max_dhw_set_temp_description {
                get {
                    return 2131889014;
                }
            }
            public static int s_slider_dhw_reduced {
                get {
                    return 2131889015;
                }
            }
            public static int s_slider_dhw_temp {
                get {
                    return 2131889016;
                }
            }
            public static int s_slider_heat_set_temp {
                get {
                    return 2131889017;
                }
            }
            public static int s_weekProgDhwWithoutSilence {
                get {
                    return 2131889018;
                }
            }
            public static int s_weekProgHeatCoolWithoutSilence {
                get {
                    return 2131889019;
                }
            }
            public static int save {
                get {
                    return 2131889020;
                }
            }
            public static int save_help_detail {
                get {
                    return 2131889021;
                }
            }
            public static int save_help_title {
                get {
                    return 2131889022;
                }
            }
            public static int scenarioAlwaysOn {
                get {
                    return 2131889023;
                }
            }
            public static int scenarioFamily {
                get {
                    return 2131889024;
                }
            }
            public static int scenarioMidDay {
                get {
                    return 2131889025;
                }
            }
            public static int scenarioNoLunch {
                get {
                    return 2131889026;
                }
            }
            public static int scenario_preview_title {
                get {
                    return 2131889027;
                }
            }
            public static int scenariosTitle {
                get {
                    return 2131889028;
                }
            }
            public static int screen_sp_title {
                get {
                    return 2131889029;
                }
            }
            public static int screen_title_time_prog_summary {
                get {
                    return 2131889030;
                }
            }
            public static int sec_page_temp {
                get {
                    return 2131889031;
                }
            }
            public static int select_admin1 {
                get {
                    return 2131889032;
                }
            }
            public static int select_admin2 {
                get {
                    return 2131889033;
                }
            }
            public static int select_city {
                get {
                    return 2131889034;
                }
            }
            public static int select_country {
                get {
                    return 2131889035;
                }
            }
            public static int select_temp_range {
                get {
                    return 2131889036;
                }
            }
            public static int setDeviceToTrackOff {
                get {
                    return 2131889037;
                }
            }
            public static int setDeviceToTrackOn {
                get {
                    return 2131889038;
                }
            }
            public static int setOn_off_timer_operation_error_SERVERERROR {
                get {
                    return 2131889039;
                }
            }
            public static int set_a_home_away {
                get {
                    return 2131889040;
                }
            }
            public static int set_holiday {
                get {
                    return 2131889041;
                }
            }
            public static int settings_cancel {
                get {
                    return 2131889042;
                }
            }
            public static int slaves {
                get {
                    return 2131889043;
                }
            }
            public static int slp_dhw_mode_comfort_desc {
                get {
                    return 2131889044;
                }
            }
            public static int slp_dhw_mode_economy_desc {
                get {
                    return 2131889045;
                }
            }
            public static int slp_dhw_mode_green_desc {
                get {
                    return 2131889046;
                }
            }
            public static int slp_dhw_mode_schedule_desc {
                get {
                    return 2131889047;
                }
            }
            public static int slp_dhw_mode_timer_desc {
                get {
                    return 2131889048;
                }
            }
            public static int slp_setMaxTemperature {
                get {
                    return 2131889049;
                }
            }
            public static int slp_setMaxTemperatureSubtitle {
                get {
                    return 2131889050;
                }
            }
            public static int slp_setMaxTemperatureText {
                get {
                    return 2131889051;
                }
            }
            public static int slp_setMinTemperature {
                get {
                    return 2131889052;
                }
            }
            public static int slp_setMinTemperatureSubtitle {
                get {
                    return 2131889053;
                }
            }
            public static int slp_setMinTemperatureText {
                get {
                    return 2131889054;
                }
            }
            public static int slp_setTemperature {
                get {
                    return 2131889055;
                }
            }
            public static int slp_setTemperatureSubtitle {
                get {
                    return 2131889056;
                }
            }
            public static int slp_setTemperatureText {
                get {
                    return 2131889057;
                }
            }
            public static int slp_txtMaxTempTitle {
                get {
                    return 2131889058;
                }
            }
            public static int slp_txtMinTempTitle {
                get {
                    return 2131889059;
                }
            }
            public static int slp_txtReducedTitle {
                get {
                    return 2131889060;
                }
            }
            public static int smart_fun_subtitle_push {
                get {
                    return 2131889061;
                }
            }
            public static int smart_fun_title_push {
                get {
                    return 2131889062;
                }
            }
            public static int smart_function_pre_heating_OFF_scheduled {
                get {
                    return 2131889063;
                }
            }
            public static int smart_function_pre_heating_not_scheduled {
                get {
                    return 2131889064;
                }
            }
            public static int smart_schedulingTitle {
                get {
                    return 2131889065;
                }
            }
            public static int spento {
                get {
                    return 2131889066;
                }
            }
            public static int steps_step_of {
                get {
                    return 2131889067;
                }
            }
            public static int str_cooling_lowcase {
                get {
                    return 2131889068;
                }
            }
            public static int str_do_not_show_again {
                get {
                    return 2131889069;
                }
            }
            public static int str_heating_lowcase {
                get {
                    return 2131889070;
                }
            }
            public static int str_no_room_sensor_home_disclaimer {
                get {
                    return 2131889071;
                }
            }
            public static int str_no_room_sensor_home_message {
                get {
                    return 2131889072;
                }
            }
            public static int str_ok {
                get {
                    return 2131889073;
                }
            }
            public static int strategic_mode_economic {
                get {
                    return 2131889074;
                }
            }
            public static int strategic_mode_green {
                get {
                    return 2131889075;
                }
            }
            public static int strategic_mode_normal {
                get {
                    return 2131889076;
                }
            }
            public static int strategic_tank_charge_mode_after_cutoff_comfort {
                get {
                    return 2131889077;
                }
            }
            public static int strategic_tank_charge_mode_after_cutoff_consumption {
                get {
                    return 2131889078;
                }
            }
            public static int strategic_tank_charge_mode_after_cutoff_performance {
                get {
                    return 2131889079;
                }
            }
            public static int string_comfort_label_short {
                get {
                    return 2131889080;
                }
            }
            public static int string_cooling_regulation_message {
                get {
                    return 2131889081;
                }
            }
            public static int string_cooling_regulation_title {
                get {
                    return 2131889082;
                }
            }
            public static int string_heatACS_regulation_message {
                get {
                    return 2131889083;
                }
            }
            public static int string_heatACS_regulation_title {
                get {
                    return 2131889084;
                }
            }
            public static int string_heating_regulation_message {
                get {
                    return 2131889085;
                }
            }
            public static int string_heating_regulation_title {
                get {
                    return 2131889086;
                }
            }
            public static int string_readOnly_title {
                get {
                    return 2131889087;
                }
            }
            public static int string_reduced_label_short {
                get {
                    return 2131889088;
                }
            }
            public static int switch_mode {
                get {
                    return 2131889089;
                }
            }
            public static int synptomatic_anomal {
                get {
                    return 2131889090;
                }
            }
            public static int system_information_boiler {
                get {
                    return 2131889091;
                }
            }
            public static int system_information_options {
                get {
                    return 2131889092;
                }
            }
            public static int system_information_thermostat {
                get {
                    return 2131889093;
                }
            }
            public static int tabCoolingProg {
                get {
                    return 2131889094;
                }
            }
            public static int tabHeatingProg {
                get {
                    return 2131889095;
                }
            }
            public static int temperature_control_temperatur {
                get {
                    return 2131889096;
                }
            }
            public static int temperature_ranges {
                get {
                    return 2131889097;
                }
            }
            public static int termodinma_envirement {
                get {
                    return 2131889098;
                }
            }
            public static int text_no {
                get {
                    return 2131889099;
                }
            }
            public static int text_yes {
                get {
                    return 2131889100;
                }
            }
            public static int the_3_order_tells {
                get {
                    return 2131889101;
                }
            }
            public static int the_brack_icon_indicates {
                get {
                    return 2131889102;
                }
            }
            public static int the_controller_fo_heating_op {
                get {
                    return 2131889103;
                }
            }
            public static int the_letter_T_on {
                get {
                    return 2131889104;
                }
            }
            public static int the_main_aim {
                get {
                    return 2131889105;
                }
            }
            public static int the_statu_portal {
                get {
                    return 2131889106;
                }
            }
            public static int the_zon_fol {
                get {
                    return 2131889107;
                }
            }
            public static int thereAreTooManySwitches {
                get {
                    return 2131889108;
                }
            }
            public static int there_are_3_customer_commands {
                get {
                    return 2131889109;
                }
            }
            public static int thermostatic_valves_ {
                get {
                    return 2131889110;
                }
            }
            public static int these_are {
                get {
                    return 2131889111;
                }
            }
            public static int three_nareep {
                get {
                    return 2131889112;
                }
            }
            public static int titleDiagnostic {
                get {
                    return 2131889113;
                }
            }
            public static int title_ErrorHistory {
                get {
                    return 2131889114;
                }
            }
            public static int title_GuestInvate {
                get {
                    return 2131889115;
                }
            }
            public static int title_Guests {
                get {
                    return 2131889116;
                }
            }
            public static int title_edit_temp {
                get {
                    return 2131889117;
                }
            }
            public static int title_my_plants {
                get {
                    return 2131889118;
                }
            }
            public static int title_wifi {
                get {
                    return 2131889119;
                }
            }
            public static int title_zone {
                get {
                    return 2131889120;
                }
            }
            public static int ts_text {
                get {
                    return 2131889121;
                }
            }
            public static int tuningNotAllowed {
                get {
                    return 2131889122;
                }
            }
            public static int tuningNotAllowedDueToDeroga {
                get {
                    return 2131889123;
                }
            }
            public static int tutor_add_slice {
                get {
                    return 2131889124;
                }
            }
            public static int tutorial_8 {
                get {
                    return 2131889125;
                }
            }
            public static int tutorial_8_FOT {
                get {
                    return 2131889126;
                }
            }
            public static int tutorial_8_V3 {
                get {
                    return 2131889127;
                }
            }
            public static int tutorial_8_V3_FOT {
                get {
                    return 2131889128;
                }
            }
            public static int tutorial_9 {
                get {
                    return 2131889129;
                }
            }
            public static int tutorial_9_FOT {
                get {
                    return 2131889130;
                }
            }
            public static int tutorial_9_V3 {
                get {
                    return 2131889131;
                }
            }
            public static int tutorial_9_V3_FOT {
                get {
                    return 2131889132;
                }
            }
            public static int tv_Settings_Advanced {
                get {
                    return 2131889133;
                }
            }
            public static int two_otestits_are {
                get {
                    return 2131889134;
                }
            }
            public static int two_preferniti_ {
                get {
                    return 2131889135;
                }
            }
            public static int txtLevelDescription_high {
                get {
                    return 2131889136;
                }
            }
            public static int txtLevelDescription_low {
                get {
                    return 2131889137;
                }
            }
            public static int txtLevelDescription_medium {
                get {
                    return 2131889138;
                }
            }
            public static int txt_DeviceSupport {
                get {
                    return 2131889139;
                }
            }
            public static int txt_confirm_wifi {
                get {
                    return 2131889140;
                }
            }
            public static int txt_yes {
                get {
                    return 2131889141;
                }
            }
            public static int userTourWiz_BackButton {
                get {
                    return 2131889142;
                }
            }
            public static int vacations_configuration_detail {
                get {
                    return 2131889143;
                }
            }
            public static int vacations_configuration_title {
                get {
                    return 2131889144;
                }
            }
            public static int value_save {
                get {
                    return 2131889145;
                }
            }
            public static int virtual_zone_default_name {
                get {
                    return 2131889146;
                }
            }
            public static int warning_slp_mode_comfort {
                get {
                    return 2131889147;
                }
            }
            public static int warning_slp_mode_economy {
                get {
                    return 2131889148;
                }
            }
            public static int warning_slp_mode_green {
                get {
                    return 2131889149;
                }
            }
            public static int warning_slp_mode_sched {
                get {
                    return 2131889150;
                }
            }
            public static int warning_slp_mode_timer {
                get {
                    return 2131889151;
                }
            }
            public static int water_consumption {
                get {
                    return 2131889152;
                }
            }
            public static int webSiteError {
                get {
                    return 2131889153;
                }
            }
            public static int what_does_the_brick_ {
                get {
                    return 2131889154;
                }
            }
            public static int when_the_gateway_brack_on_th {
                get {
                    return 2131889155;
                }
            }
            public static int wi_fi_connection_menu_show_password {
                get {
                    return 2131889156;
                }
            }
            public static int wi_fi_connection_menu_title {
                get {
                    return 2131889157;
                }
            }
            public static int wificfg_prev_page_title_userlogged {
                get {
                    return 2131889158;
                }
            }
            public static int wizStepOfSteps {
                get {
                    return 2131889159;
                }
            }
            public static int wiz_gw_registration_title {
                get {
                    return 2131889160;
                }
            }
            public static int wiz_pressureBBMS_NextButton {
                get {
                    return 2131889161;
                }
            }
            public static int wiz_scanning_for_ap_step_title {
                get {
                    return 2131889162;
                }
            }
            public static int wiz_step_progress_message {
                get {
                    return 2131889163;
                }
            }
            public static int wiz_wifi_connection_error_first_note {
                get {
                    return 2131889164;
                }
            }
            public static int wiz_wifi_connection_error_fourth_note {
                get {
                    return 2131889165;
                }
            }
            public static int wiz_wifi_connection_error_note_title {
                get {
                    return 2131889166;
                }
            }
            public static int wiz_wifi_connection_error_second_note {
                get {
                    return 2131889167;
                }
            }
            public static int wiz_wifi_connection_error_third_note {
                get {
                    return 2131889168;
                }
            }
            public static int wiz_wifi_connection_error_title {
                get {
                    return 2131889169;
                }
            }
            public static int wiz_wifi_registration_title {
                get {
                    return 2131889170;
                }
            }
            public static int wiz_wifi_retriving_list_step_title {
                get {
                    return 2131889171;
                }
            }
            public static int wiz_wifi_step_of {
                get {
                    return 2131889172;
                }
            }
            public static int you_are {
                get {
                    return 2131889173;
                }
            }
            public static int you_cam_s {
                get {
                    return 2131889174;
                }
            }
            public static int you_car {
                get {
                    return 2131889175;
                }
            }
            public static int your_home_have_no_progams {
                get {
                    return 2131889176;
                }
            }
            public static int your_home_heating_system {
                get {
                    return 2131889177;
                }
            }
            public static int your_home_offs_from_cl {
                get {
                    return 2131889178;
                }
            }
            public static int zoneName {
                get {
                    return 2131889179;
                }
            }
            public static int zone_1 {
                get {
                    return 2131889180;
                }
            }
            public static int zone_default_name {
                get {
                    return 2131889181;
                }
            }
            public static int zone_plant_mode_active_zigbee {
                get {
                    return 2131889182;
                }
            }
            public static int zone_plant_mode_heating {
                get {
                    return 2131889183;
                }
            }
            public static int zone_plant_mode_heatingsmart {
                get {
                    return 2131889184;
                }
            }
            public static int zone_plant_turn_off_description {
                get {
                    return 2131889185;
                }
            }
            public static int zone_plant_turn_off_description_manual {
                get {
                    return 2131889186;
                }
            }
            public static int zone_plant_turn_on_description {
                get {
                    return 2131889187;
                }
            }
            public static int zone_plant_turn_on_program_description {
                get {
                    return 2131889188;
                }
            }
            public static int zone_plant_turn_on_program_description_retro_time {
                get {
                    return 2131889189;
                }
            }
            public static int zones_prog_state_message_holiday {
                get {
                    return 2131889190;
                }
            }
        }

        public partial class Id {
            public static int AntilegionellaFreqLayout {
                get {
                    return 2131312644;
                }
            }
            public static int AntilegionellaLayout {
                get {
                    return 2131312645;
                }
            }
            public static int AntilegionellaTempLayout {
                get {
                    return 2131312646;
                }
            }
            public static int CHMaxSetPointLayout {
                get {
                    return 2131312647;
                }
            }
            public static int DHWBoostLayout {
                get {
                    return 2131312648;
                }
            }
            public static int DHWModeLayout {
                get {
                    return 2131312649;
                }
            }
            public static int DHWSetTempLayout {
                get {
                    return 2131312650;
                }
            }
            public static int EnergyConsumption_btnInfo {
                get {
                    return 2131312651;
                }
            }
            public static int EnergyConsumption_grpElecCoolingUsage {
                get {
                    return 2131312652;
                }
            }
            public static int EnergyConsumption_grpElecHeatingUsage {
                get {
                    return 2131312653;
                }
            }
            public static int EnergyConsumption_grpElecWaterUsage {
                get {
                    return 2131312654;
                }
            }
            public static int EnergyConsumption_grpGasHeatingUsage {
                get {
                    return 2131312655;
                }
            }
            public static int EnergyConsumption_grpGasWaterUsage {
                get {
                    return 2131312656;
                }
            }
            public static int EnergyConsumption_txtAboutKm {
                get {
                    return 2131312657;
                }
            }
            public static int EnergyConsumption_txtElecCoolingUsageValue {
                get {
                    return 2131312658;
                }
            }
            public static int EnergyConsumption_txtElecHeatingUsageValue {
                get {
                    return 2131312659;
                }
            }
            public static int EnergyConsumption_txtElecWaterUsageValue {
                get {
                    return 2131312660;
                }
            }
            public static int EnergyConsumption_txtGasHeatingUsageValue {
                get {
                    return 2131312661;
                }
            }
            public static int EnergyConsumption_txtGasWaterUsageValue {
                get {
                    return 2131312662;
                }
            }
            public static int EnergyConsumption_txtKg {
                get {
                    return 2131312663;
                }
            }
            public static int EnergyConsumption_txtTitoloPeriodo {
                get {
                    return 2131312664;
                }
            }
            public static int GreenModeLayout {
                get {
                    return 2131312665;
                }
            }
            public static int HybridModeLayout {
                get {
                    return 2131312666;
                }
            }
            public static int QuietModeLayout {
                get {
                    return 2131312667;
                }
            }
            public static int TankChargeModeLayout {
                get {
                    return 2131312668;
                }
            }
            public static int TimeProgFooter_Cancel {
                get {
                    return 2131312669;
                }
            }
            public static int TimeProgFooter_Ok {
                get {
                    return 2131312670;
                }
            }
            public static int TxtUnitMeasure {
                get {
                    return 2131312671;
                }
            }
            public static int btn_BoilerDiagnostics {
                get {
                    return 2131312672;
                }
            }
            public static int btn_GasBoilerSettings {
                get {
                    return 2131312673;
                }
            }
            public static int btn_SystemParams {
                get {
                    return 2131312674;
                }
            }
            public static int btn_ThermostatInfo {
                get {
                    return 2131312675;
                }
            }
            public static int chart_plotview_24_scrollview {
                get {
                    return 2131312676;
                }
            }
            public static int chart_plotview_month_scrollview {
                get {
                    return 2131312677;
                }
            }
            public static int chart_plotview_week_scrollview {
                get {
                    return 2131312678;
                }
            }
            public static int chart_plotview_year_scrollview {
                get {
                    return 2131312679;
                }
            }
            public static int chart_progress_bullet0 {
                get {
                    return 2131312680;
                }
            }
            public static int chart_progress_bullet1 {
                get {
                    return 2131312681;
                }
            }
            public static int chart_progress_bullet2 {
                get {
                    return 2131312682;
                }
            }
            public static int chart_progress_bullet3 {
                get {
                    return 2131312683;
                }
            }
            public static int charts_details_button {
                get {
                    return 2131312684;
                }
            }
            public static int charts_efficiency_radioButton {
                get {
                    return 2131312685;
                }
            }
            public static int charts_info_imageView {
                get {
                    return 2131312686;
                }
            }
            public static int charts_layout_separatorLine {
                get {
                    return 2131312687;
                }
            }
            public static int charts_legend {
                get {
                    return 2131312688;
                }
            }
            public static int charts_legend_cooling {
                get {
                    return 2131312689;
                }
            }
            public static int charts_maintenance_radioButton {
                get {
                    return 2131312690;
                }
            }
            public static int charts_mode_label {
                get {
                    return 2131312691;
                }
            }
            public static int charts_mode_selectCombo_spinner {
                get {
                    return 2131312692;
                }
            }
            public static int charts_mode_textView {
                get {
                    return 2131312693;
                }
            }
            public static int charts_plotViewContainer_2_layout {
                get {
                    return 2131312694;
                }
            }
            public static int charts_progress_bullets_layout {
                get {
                    return 2131312695;
                }
            }
            public static int plotview24h_leftLabel {
                get {
                    return 2131312696;
                }
            }
            public static int plotview24h_maxValue_label {
                get {
                    return 2131312697;
                }
            }
            public static int plotview24h_rightLabel {
                get {
                    return 2131312698;
                }
            }
            public static int plotviewMonth_leftLabel {
                get {
                    return 2131312699;
                }
            }
            public static int plotviewMonth_maxValue_label {
                get {
                    return 2131312700;
                }
            }
            public static int plotviewMonth_rightLabel {
                get {
                    return 2131312701;
                }
            }
            public static int plotviewWeek_maxValue_label {
                get {
                    return 2131312702;
                }
            }
            public static int plotviewYear_leftLabel {
                get {
                    return 2131312703;
                }
            }
            public static int plotviewYear_maxValue_label {
                get {
                    return 2131312704;
                }
            }
            public static int plotviewYear_rightLabel {
                get {
                    return 2131312705;
                }
            }
            public static int plotview_24h {
                get {
                    return 2131312706;
                }
            }
            public static int plotview_month {
                get {
                    return 2131312707;
                }
            }
            public static int plotview_week {
                get {
                    return 2131312708;
                }
            }
            public static int plotview_year {
                get {
                    return 2131312709;
                }
            }
            public static int spDhwMode {
                get {
                    return 2131312710;
                }
            }
            public static int spHybridMode {
                get {
                    return 2131312711;
                }
            }
            public static int spTankChargeMode {
                get {
                    return 2131312712;
                }
            }
            public static int switchAntilegionella {
                get {
                    return 2131312713;
                }
            }
            public static int switchDhwBoost {
                get {
                    return 2131312714;
                }
            }
            public static int switchGreenMode {
                get {
                    return 2131312715;
                }
            }
            public static int switchQuietMode {
                get {
                    return 2131312716;
                }
            }
            public static int txtAntilegionellaFreqUnit {
                get {
                    return 2131312717;
                }
            }
            public static int txtAntilegionellaFreqValue {
                get {
                    return 2131312718;
                }
            }
            public static int txtAntilegionellaTempUnit {
                get {
                    return 2131312719;
                }
            }
            public static int txtAntilegionellaTempValue {
                get {
                    return 2131312720;
                }
            }
            public static int txtChMaxSetPointUnit {
                get {
                    return 2131312721;
                }
            }
            public static int txtChMaxSetPointValue {
                get {
                    return 2131312722;
                }
            }
            public static int txtDhwBoostPrompt {
                get {
                    return 2131312723;
                }
            }
            public static int txtDhwModePrompt {
                get {
                    return 2131312724;
                }
            }
            public static int txtDhwSetTempUnit {
                get {
                    return 2131312725;
                }
            }
            public static int txtDhwSetTempValue {
                get {
                    return 2131312726;
                }
            }
            public static int txtGreenModePrompt {
                get {
                    return 2131312727;
                }
            }
            public static int txtHybridModePrompt {
                get {
                    return 2131312728;
                }
            }
            public static int txtQuietModePrompt {
                get {
                    return 2131312729;
                }
            }
            public static int txtTankChargeModePrompt {
                get {
                    return 2131312730;
                }
            }
            public static int LytDhwBoost {
                get {
                    return 2131296930;
                }
            }
            public static int TxtDhwBoostSubtitle {
                get {
                    return 2131297485;
                }
            }
            public static int LytTankChargeMode {
                get {
                    return 2131297050;
                }
            }
            public static int TxtTankChargeModeSubtitle {
                get {
                    return 2131297633;
                }
            }
            public static int LytMode {
                get {
                    return 2131296887;
                }
            }
            public static int TxtModeValue {
                get {
                    return 2131297421;
                }
            }
            public static int ImgModalityAccordionArrow {
                get {
                    return 2131296763;
                }
            }
            public static int LytStorageTemp {
                get {
                    return 2131297046;
                }
            }
            public static int TxtStorageTemp {
                get {
                    return 2131297622;
                }
            }
            public static int LytTemp {
                get {
                    return 2131296889;
                }
            }
            public static int TxtTempValue {
                get {
                    return 2131297423;
                }
            }
            public static int TxtTemperatureCard {
                get {
                    return 2131297635;
                }
            }
            public static int SwipeGesture {
                get {
                    return 2131297327;
                }
            }
            public static int LytOtherSettingsContainer {
                get {
                    return 2131296995;
                }
            }
            public static int LblModalityItem {
                get {
                    return 2131297643;
                }
            }
            public static int RdbModalityItem {
                get {
                    return 2131297218;
                }
            }
            public static int ArrowCircleTemperature {
                get {
                    return 2131298000;
                }
            }
            public static int BottomPressurePredictionSheetBar {
                get {
                    return 2131298001;
                }
            }
            public static int BottomSheetBar {
                get {
                    return 2131298002;
                }
            }
            public static int BtnActivateProgram {
                get {
                    return 2131298003;
                }
            }
            public static int BtnAllowAccess {
                get {
                    return 2131298004;
                }
            }
            public static int BtnCancel {
                get {
                    return 2131298005;
                }
            }
            public static int BtnCheckTempProg {
                get {
                    return 2131298006;
                }
            }
            public static int BtnConfirm {
                get {
                    return 2131298007;
                }
            }
            public static int BtnContactAssistance {
                get {
                    return 2131298008;
                }
            }
            public static int BtnDeleteDeroga {
                get {
                    return 2131298009;
                }
            }
            public static int BtnDeleteHoliday {
                get {
                    return 2131298010;
                }
            }
            public static int BtnDenyAccess {
                get {
                    return 2131298011;
                }
            }
            public static int BtnEditProgram {
                get {
                    return 2131298012;
                }
            }
            public static int BtnErrorDetails {
                get {
                    return 2131298013;
                }
            }
            public static int BtnLookMonthConsumption {
                get {
                    return 2131298014;
                }
            }
            public static int BtnNotificationTurnOnPlant {
                get {
                    return 2131298015;
                }
            }
            public static int BtnOk {
                get {
                    return 2131298016;
                }
            }
            public static int BtnPlantSerialAddDevice {
                get {
                    return 2131298017;
                }
            }
            public static int BtnPressurePredictionSelfService {
                get {
                    return 2131298018;
                }
            }
            public static int BtnReadInstructionsNext {
                get {
                    return 2131298019;
                }
            }
            public static int BtnReducedControlCapability {
                get {
                    return 2131298020;
                }
            }
            public static int BtnSave {
                get {
                    return 2131298021;
                }
            }
            public static int BtnShowNoRoomSensorDisclaimer {
                get {
                    return 2131298022;
                }
            }
            public static int BtnShowShowRemoteControlRequest {
                get {
                    return 2131298023;
                }
            }
            public static int BtnStartScanNext {
                get {
                    return 2131298024;
                }
            }
            public static int BtnTurnOnPlant {
                get {
                    return 2131298025;
                }
            }
            public static int BtnViewRemoteControlRequest {
                get {
                    return 2131298026;
                }
            }
            public static int BtnVirtZoneNoTempDontShow {
                get {
                    return 2131298027;
                }
            }
            public static int BtnVirtZoneNoTempLearnMore {
                get {
                    return 2131298028;
                }
            }
            public static int Btn_Cancel {
                get {
                    return 2131298029;
                }
            }
            public static int Btn_Save {
                get {
                    return 2131298030;
                }
            }
            public static int CancelSaveTopBar_Body {
                get {
                    return 2131298031;
                }
            }
            public static int CancelSaveTopBar_Cancel {
                get {
                    return 2131298032;
                }
            }
            public static int CancelSaveTopBar_Save {
                get {
                    return 2131298033;
                }
            }
            public static int CardFlameState {
                get {
                    return 2131298034;
                }
            }
            public static int CardHeatingPumpState {
                get {
                    return 2131298035;
                }
            }
            public static int ConsumptionDonutChart {
                get {
                    return 2131298036;
                }
            }
            public static int DayProg_Day {
                get {
                    return 2131298037;
                }
            }
            public static int DayProg_DhwTempListFragment_lvTemperatureList {
                get {
                    return 2131298038;
                }
            }
            public static int TemperatureListFragment_lvTemperatureList {
                get {
                    return 2131304449;
                }
            }
            public static int txt_item_value {
                get {
                    return 2131304451;
                }
            }
            public static int img_favorite_star {
                get {
                    return 2131304452;
                }
            }
            public static int DayProg_TableLayout {
                get {
                    return 2131298039;
                }
            }
            public static int DayProg_TimebarFragment {
                get {
                    return 2131298040;
                }
            }
            public static int DayProg_btnInsert {
                get {
                    return 2131298041;
                }
            }
            public static int DayProg_btnScenarios {
                get {
                    return 2131298042;
                }
            }
            public static int DhwTempTuning_TemperatureIndicatorFragment {
                get {
                    return 2131298043;
                }
            }
            public static int DhwTempTuning_TemperatureListFragment {
                get {
                    return 2131298044;
                }
            }
            public static int DoubleTempIndicator_Animation {
                get {
                    return 2131298045;
                }
            }
            public static int DoubleTempIndicator_ConfortTemperatureDecimalPart {
                get {
                    return 2131298046;
                }
            }
            public static int DoubleTempIndicator_ConfortTemperatureGrade {
                get {
                    return 2131298047;
                }
            }
            public static int DoubleTempIndicator_ConfortTemperatureIntPart {
                get {
                    return 2131298048;
                }
            }
            public static int DoubleTempIndicator_DesideredTemperatureDecimalPart {
                get {
                    return 2131298049;
                }
            }
            public static int DoubleTempIndicator_DesideredTemperatureGrade {
                get {
                    return 2131298050;
                }
            }
            public static int DoubleTempIndicator_DesideredTemperatureIntPart {
                get {
                    return 2131298051;
                }
            }
            public static int DoubleTempIndicator_Root {
                get {
                    return 2131298052;
                }
            }
            public static int EdtInput {
                get {
                    return 2131298053;
                }
            }
            public static int ErrorPage_Button1 {
                get {
                    return 2131298054;
                }
            }
            public static int ErrorPage_txtAddress {
                get {
                    return 2131298055;
                }
            }
            public static int ErrorPage_txtCatSettings {
                get {
                    return 2131298056;
                }
            }
            public static int ErrorPage_txtCity {
                get {
                    return 2131298057;
                }
            }
            public static int ErrorPage_txtCodErroreMessage {
                get {
                    return 2131298058;
                }
            }
            public static int ErrorPage_txtDescrErroreMessage {
                get {
                    return 2131298059;
                }
            }
            public static int ErrorPage_txtServizio {
                get {
                    return 2131298060;
                }
            }
            public static int HomeKnob {
                get {
                    return 2131298061;
                }
            }
            public static int HomeKnobButton {
                get {
                    return 2131298062;
                }
            }
            public static int HomeKnobIcon {
                get {
                    return 2131298063;
                }
            }
            public static int IcoTutorial {
                get {
                    return 2131298064;
                }
            }
            public static int ImageFlameFan {
                get {
                    return 2131298065;
                }
            }
            public static int ImageFlameFanSmall {
                get {
                    return 2131298066;
                }
            }
            public static int ImgAdd {
                get {
                    return 2131298067;
                }
            }
            public static int ImgCentralImage {
                get {
                    return 2131298068;
                }
            }
            public static int ImgCheck {
                get {
                    return 2131298069;
                }
            }
            public static int ImgFireplace {
                get {
                    return 2131298070;
                }
            }
            public static int ImgFlameState {
                get {
                    return 2131298071;
                }
            }
            public static int ImgHeatingPump {
                get {
                    return 2131298072;
                }
            }
            public static int ImgManual {
                get {
                    return 2131298073;
                }
            }
            public static int ImgOff {
                get {
                    return 2131298074;
                }
            }
            public static int ImgOptimumStartNotification {
                get {
                    return 2131298075;
                }
            }
            public static int ImgPressurePrediction {
                get {
                    return 2131298076;
                }
            }
            public static int ImgProgram {
                get {
                    return 2131298077;
                }
            }
            public static int ImgRemove {
                get {
                    return 2131298078;
                }
            }
            public static int ImgSelectImage {
                get {
                    return 2131298079;
                }
            }
            public static int ImgSingleCardState {
                get {
                    return 2131298080;
                }
            }
            public static int ImgThermostat {
                get {
                    return 2131298081;
                }
            }
            public static int ImgTurnZoneOn {
                get {
                    return 2131298082;
                }
            }
            public static int ImgVirtZoneNoTempNotification {
                get {
                    return 2131298083;
                }
            }
            public static int ImgWeather {
                get {
                    return 2131298084;
                }
            }
            public static int LblPressure {
                get {
                    return 2131298085;
                }
            }
            public static int LiViewListTTime {
                get {
                    return 2131298086;
                }
            }
            public static int ListTempFrameLayout {
                get {
                    return 2131298087;
                }
            }
            public static int LytAccordionMaxTempTitle {
                get {
                    return 2131298088;
                }
            }
            public static int LytAccordionMinTempTitle {
                get {
                    return 2131298089;
                }
            }
            public static int LytAccordionProgramManual {
                get {
                    return 2131298090;
                }
            }
            public static int LytAdd {
                get {
                    return 2131298091;
                }
            }
            public static int LytBottomRight {
                get {
                    return 2131298092;
                }
            }
            public static int LytButtons {
                get {
                    return 2131298093;
                }
            }
            public static int LytCentralContainer {
                get {
                    return 2131298094;
                }
            }
            public static int LytChangeHoliday {
                get {
                    return 2131298095;
                }
            }
            public static int LytCurrencyName {
                get {
                    return 2131298096;
                }
            }
            public static int LytDerogaNotifications {
                get {
                    return 2131298097;
                }
            }
            public static int LytDerogaTexts {
                get {
                    return 2131298098;
                }
            }
            public static int LytEmptyNotification {
                get {
                    return 2131298099;
                }
            }
            public static int LytEnergyCost {
                get {
                    return 2131298100;
                }
            }
            public static int LytErrorNotifications {
                get {
                    return 2131298101;
                }
            }
            public static int LytFireplace {
                get {
                    return 2131298102;
                }
            }
            public static int LytFireplaceNotifications {
                get {
                    return 2131298103;
                }
            }
            public static int LytFireplaceTexts {
                get {
                    return 2131298104;
                }
            }
            public static int LytFirstMonthConsumptionNotification {
                get {
                    return 2131298105;
                }
            }
            public static int LytFlameState {
                get {
                    return 2131298106;
                }
            }
            public static int LytFlowTemp {
                get {
                    return 2131298107;
                }
            }
            public static int LytGasCost {
                get {
                    return 2131298108;
                }
            }
            public static int LytGasType {
                get {
                    return 2131298109;
                }
            }
            public static int LytGasUnit {
                get {
                    return 2131298110;
                }
            }
            public static int LytHeatingPump {
                get {
                    return 2131298111;
                }
            }
            public static int LytHolidayNotifications {
                get {
                    return 2131298112;
                }
            }
            public static int LytHomeKnobCenterTextMedium {
                get {
                    return 2131298113;
                }
            }
            public static int LytHomeKnobCenterTextSection {
                get {
                    return 2131298114;
                }
            }
            public static int LytHomeKnobCenterTextSmall {
                get {
                    return 2131298115;
                }
            }
            public static int LytHybridMode {
                get {
                    return 2131298116;
                }
            }
            public static int LytItems {
                get {
                    return 2131298117;
                }
            }
            public static int LytMain {
                get {
                    return 2131298118;
                }
            }
            public static int LytManualDhcp {
                get {
                    return 2131298119;
                }
            }
            public static int LytModeButtons {
                get {
                    return 2131298120;
                }
            }
            public static int LytMultiCard {
                get {
                    return 2131298121;
                }
            }
            public static int LytMyWifiNotInList {
                get {
                    return 2131298122;
                }
            }
            public static int LytNoRoomSensorNotification {
                get {
                    return 2131298123;
                }
            }
            public static int LytNotificationsConteiner {
                get {
                    return 2131298124;
                }
            }
            public static int LytOpHistory {
                get {
                    return 2131298125;
                }
            }
            public static int LytPlantName {
                get {
                    return 2131298126;
                }
            }
            public static int LytPlantPosition {
                get {
                    return 2131298127;
                }
            }
            public static int LytPreHeatingNotification {
                get {
                    return 2131298128;
                }
            }
            public static int LytPressurePoweredByAI {
                get {
                    return 2131298129;
                }
            }
            public static int LytPressurePredictionNotification {
                get {
                    return 2131298130;
                }
            }
            public static int LytProgramNotifications {
                get {
                    return 2131298131;
                }
            }
            public static int LytReducedControlCapability {
                get {
                    return 2131298132;
                }
            }
            public static int LytRemoteControlActive {
                get {
                    return 2131298133;
                }
            }
            public static int LytRemoteControlPending {
                get {
                    return 2131298134;
                }
            }
            public static int LytRemove {
                get {
                    return 2131298135;
                }
            }
            public static int LytSingleCard {
                get {
                    return 2131298136;
                }
            }
            public static int LytSlider {
                get {
                    return 2131298137;
                }
            }
            public static int LytSlpAntilegionella {
                get {
                    return 2131298138;
                }
            }
            public static int LytSlpDesiredTempTitle {
                get {
                    return 2131298139;
                }
            }
            public static int LytSlpDhwBoost {
                get {
                    return 2131298140;
                }
            }
            public static int LytSlpOperativeMode {
                get {
                    return 2131298141;
                }
            }
            public static int LytSlpResetIMemory {
                get {
                    return 2131298142;
                }
            }
            public static int LytSlpStorageTemp {
                get {
                    return 2131298143;
                }
            }
            public static int LytSub {
                get {
                    return 2131298144;
                }
            }
            public static int LytTempAccordion {
                get {
                    return 2131298145;
                }
            }
            public static int LytTopLeft {
                get {
                    return 2131298146;
                }
            }
            public static int LytTopRight {
                get {
                    return 2131298147;
                }
            }
            public static int LytTurnOnNotifications {
                get {
                    return 2131298148;
                }
            }
            public static int LytTurnOnProgramNotifications {
                get {
                    return 2131298149;
                }
            }
            public static int LytVirtZoneNoTempNotification {
                get {
                    return 2131298150;
                }
            }
            public static int LytWiFiListBottomSheet {
                get {
                    return 2131298151;
                }
            }
            public static int LytWiFiListBottomSheetContent {
                get {
                    return 2131298152;
                }
            }
            public static int LytZoneIsOff {
                get {
                    return 2131298153;
                }
            }
            public static int LytZoneIsOn {
                get {
                    return 2131298154;
                }
            }
            public static int LytZoneOffNotifications {
                get {
                    return 2131298155;
                }
            }
            public static int LytZonesName {
                get {
                    return 2131298156;
                }
            }
            public static int Lyt_Auto {
                get {
                    return 2131298157;
                }
            }
            public static int Lyt_Back {
                get {
                    return 2131298158;
                }
            }
            public static int Lyt_Comfort {
                get {
                    return 2131298159;
                }
            }
            public static int Lyt_Reduced {
                get {
                    return 2131298160;
                }
            }
            public static int MainTopBarFragment__BarContent {
                get {
                    return 2131298161;
                }
            }
            public static int MainTopBarFragment__FlameImage {
                get {
                    return 2131298162;
                }
            }
            public static int MainTopBarFragment__MenuImage {
                get {
                    return 2131298163;
                }
            }
            public static int MainTopBarFragment__MessageImage {
                get {
                    return 2131298164;
                }
            }
            public static int MyActionBarTitle {
                get {
                    return 2131298165;
                }
            }
            public static int MyToolbar {
                get {
                    return 2131298166;
                }
            }
            public static int OperationHistoryPage__items {
                get {
                    return 2131298167;
                }
            }
            public static int Operative_mode_item_RadioButton {
                get {
                    return 2131298168;
                }
            }
            public static int Operative_mode_item_Subtitle {
                get {
                    return 2131298169;
                }
            }
            public static int Operative_mode_item_Title {
                get {
                    return 2131298170;
                }
            }
            public static int Operative_mode_item_container {
                get {
                    return 2131298171;
                }
            }
            public static int ProgressBar1 {
                get {
                    return 2131298172;
                }
            }
            public static int ROOT {
                get {
                    return 2131298173;
                }
            }
            public static int RdoButton {
                get {
                    return 2131298174;
                }
            }
            public static int ScrollView {
                get {
                    return 2131298175;
                }
            }
            public static int SeekBarComfort {
                get {
                    return 2131298176;
                }
            }
            public static int SeekBarReduced {
                get {
                    return 2131298177;
                }
            }
            public static int SettingValueId {
                get {
                    return 2131298178;
                }
            }
            public static int SingleCardState {
                get {
                    return 2131298179;
                }
            }
            public static int Slider {
                get {
                    return 2131298180;
                }
            }
            public static int SsidListContainer {
                get {
                    return 2131298181;
                }
            }
            public static int SwitchValue {
                get {
                    return 2131298182;
                }
            }
            public static int TempFrameLayout {
                get {
                    return 2131298183;
                }
            }
            public static int TempIndicatorComplete {
                get {
                    return 2131298184;
                }
            }
            public static int TempReducedCard {
                get {
                    return 2131298185;
                }
            }
            public static int Temperature {
                get {
                    return 2131298186;
                }
            }
            public static int TemperatureCard {
                get {
                    return 2131298187;
                }
            }
            public static int Temperatures {
                get {
                    return 2131298188;
                }
            }
            public static int TextInputAddress {
                get {
                    return 2131298189;
                }
            }
            public static int TextInputSerialNumber {
                get {
                    return 2131298190;
                }
            }
            public static int TextInputWifiPassword {
                get {
                    return 2131298191;
                }
            }
            public static int TopHeader {
                get {
                    return 2131298192;
                }
            }
            public static int TrendPager {
                get {
                    return 2131298193;
                }
            }
            public static int TtBottomRightUnit {
                get {
                    return 2131298194;
                }
            }
            public static int TxtAccessControlActiveDescription {
                get {
                    return 2131298195;
                }
            }
            public static int TxtAccordionMaxTemp {
                get {
                    return 2131298196;
                }
            }
            public static int TxtAccordionMinTemp {
                get {
                    return 2131298197;
                }
            }
            public static int TxtAccordionProgramManual {
                get {
                    return 2131298198;
                }
            }
            public static int TxtActiveProgram {
                get {
                    return 2131298199;
                }
            }
            public static int TxtActiveProgramUntil {
                get {
                    return 2131298200;
                }
            }
            public static int TxtAddress {
                get {
                    return 2131298201;
                }
            }
            public static int TxtBottomRightLabel {
                get {
                    return 2131298202;
                }
            }
            public static int TxtBottomRightVal {
                get {
                    return 2131298203;
                }
            }
            public static int TxtCenterVal {
                get {
                    return 2131298204;
                }
            }
            public static int TxtCentralBody {
                get {
                    return 2131298205;
                }
            }
            public static int TxtCentralCoolingTitle {
                get {
                    return 2131298206;
                }
            }
            public static int TxtCentralHeatingTitle {
                get {
                    return 2131298207;
                }
            }
            public static int TxtCentralTitle {
                get {
                    return 2131298208;
                }
            }
            public static int TxtCooling {
                get {
                    return 2131298209;
                }
            }
            public static int TxtCoolingSmall {
                get {
                    return 2131298210;
                }
            }
            public static int TxtCurrencyName {
                get {
                    return 2131298211;
                }
            }
            public static int TxtDecimalTemperature {
                get {
                    return 2131298212;
                }
            }
            public static int TxtDerogaUntil {
                get {
                    return 2131298213;
                }
            }
            public static int TxtDescription {
                get {
                    return 2131298214;
                }
            }
            public static int TxtDns {
                get {
                    return 2131298215;
                }
            }
            public static int TxtEnergyCost {
                get {
                    return 2131298216;
                }
            }
            public static int TxtErrorDescription {
                get {
                    return 2131298217;
                }
            }
            public static int TxtErrorText {
                get {
                    return 2131298218;
                }
            }
            public static int TxtFireplaceState {
                get {
                    return 2131298219;
                }
            }
            public static int TxtFireplaceUntil {
                get {
                    return 2131298220;
                }
            }
            public static int TxtFlameState {
                get {
                    return 2131298221;
                }
            }
            public static int TxtFlowTemp {
                get {
                    return 2131298222;
                }
            }
            public static int TxtFractionalPart {
                get {
                    return 2131298223;
                }
            }
            public static int TxtFractionalPartSmall {
                get {
                    return 2131298224;
                }
            }
            public static int TxtGasCost {
                get {
                    return 2131298225;
                }
            }
            public static int TxtGasType {
                get {
                    return 2131298226;
                }
            }
            public static int TxtGasUnity {
                get {
                    return 2131298227;
                }
            }
            public static int TxtGateway {
                get {
                    return 2131298228;
                }
            }
            public static int TxtGradSymbol {
                get {
                    return 2131298229;
                }
            }
            public static int TxtGradSymbolSmall {
                get {
                    return 2131298230;
                }
            }
            public static int TxtGradeTemperature {
                get {
                    return 2131298231;
                }
            }
            public static int TxtHeader {
                get {
                    return 2131298232;
                }
            }
            public static int TxtHeating {
                get {
                    return 2131298233;
                }
            }
            public static int TxtHeatingPump {
                get {
                    return 2131298234;
                }
            }
            public static int TxtHeatingSmall {
                get {
                    return 2131298235;
                }
            }
            public static int TxtHolidayUntil {
                get {
                    return 2131298236;
                }
            }
            public static int TxtHybridMode {
                get {
                    return 2131298237;
                }
            }
            public static int TxtIntegerPart {
                get {
                    return 2131298238;
                }
            }
            public static int TxtIntegerPartSmall {
                get {
                    return 2131298239;
                }
            }
            public static int TxtIntegerTemperature {
                get {
                    return 2131298240;
                }
            }
            public static int TxtItemCharacter {
                get {
                    return 2131298241;
                }
            }
            public static int TxtItemTitle {
                get {
                    return 2131298242;
                }
            }
            public static int TxtLookMonthConsumptionDescription {
                get {
                    return 2131298243;
                }
            }
            public static int TxtNetworkMask {
                get {
                    return 2131298244;
                }
            }
            public static int TxtNow {
                get {
                    return 2131298245;
                }
            }
            public static int TxtNowSmall {
                get {
                    return 2131298246;
                }
            }
            public static int TxtOptimusStartNotificationSubtile {
                get {
                    return 2131298247;
                }
            }
            public static int TxtOutsideTemperature {
                get {
                    return 2131298248;
                }
            }
            public static int TxtOutsideTemperatureCaption {
                get {
                    return 2131298249;
                }
            }
            public static int TxtPlantName {
                get {
                    return 2131298250;
                }
            }
            public static int TxtPreHeatingBody {
                get {
                    return 2131298251;
                }
            }
            public static int TxtPreHeatingSubtitle {
                get {
                    return 2131298252;
                }
            }
            public static int TxtPreHeatingTitle {
                get {
                    return 2131298253;
                }
            }
            public static int TxtPressure {
                get {
                    return 2131298254;
                }
            }
            public static int TxtPressurePredictionBody {
                get {
                    return 2131298255;
                }
            }
            public static int TxtPressurePredictionSubtile {
                get {
                    return 2131298256;
                }
            }
            public static int TxtPressurePredictionTitle {
                get {
                    return 2131298257;
                }
            }
            public static int TxtProgramNotificationDescription {
                get {
                    return 2131298258;
                }
            }
            public static int TxtProgramNotificationName {
                get {
                    return 2131298259;
                }
            }
            public static int TxtProgress {
                get {
                    return 2131298260;
                }
            }
            public static int TxtScenarioName {
                get {
                    return 2131298261;
                }
            }
            public static int TxtSelectedSSID {
                get {
                    return 2131298262;
                }
            }
            public static int TxtSingleCardState {
                get {
                    return 2131298263;
                }
            }
            public static int TxtSlpAntilegionellaSubtitle {
                get {
                    return 2131298264;
                }
            }
            public static int TxtSlpDesiredTemp {
                get {
                    return 2131298265;
                }
            }
            public static int TxtSlpDhwBoostSubtitle {
                get {
                    return 2131298266;
                }
            }
            public static int TxtSlpOperModeSubtitle {
                get {
                    return 2131298267;
                }
            }
            public static int TxtSlpStorageTemp {
                get {
                    return 2131298268;
                }
            }
            public static int TxtSubtitle {
                get {
                    return 2131298269;
                }
            }
            public static int TxtSwitchValue {
                get {
                    return 2131298270;
                }
            }
            public static int TxtTimeCharacters {
                get {
                    return 2131298271;
                }
            }
            public static int TxtTitle {
                get {
                    return 2131298272;
                }
            }
            public static int TxtTitleComfort {
                get {
                    return 2131298273;
                }
            }
            public static int TxtTitleReduced {
                get {
                    return 2131298274;
                }
            }
            public static int TxtTitleSingleCardState {
                get {
                    return 2131298275;
                }
            }
            public static int TxtToolbarTitle {
                get {
                    return 2131298276;
                }
            }
            public static int TxtTopLeftLabel {
                get {
                    return 2131298277;
                }
            }
            public static int TxtTopLeftUnit {
                get {
                    return 2131298278;
                }
            }
            public static int TxtTopLeftVal {
                get {
                    return 2131298279;
                }
            }
            public static int TxtTopRightLabel {
                get {
                    return 2131298280;
                }
            }
            public static int TxtTopRightUnit {
                get {
                    return 2131298281;
                }
            }
            public static int TxtTopRightVal {
                get {
                    return 2131298282;
                }
            }
            public static int TxtTurnOnPlant {
                get {
                    return 2131298283;
                }
            }
            public static int TxtTurnOnPlantTitle {
                get {
                    return 2131298284;
                }
            }
            public static int TxtValue {
                get {
                    return 2131298285;
                }
            }
            public static int TxtValueComfort {
                get {
                    return 2131298286;
                }
            }
            public static int TxtValueReduced {
                get {
                    return 2131298287;
                }
            }
            public static int TxtVirtZoneNoTempNotificationBody {
                get {
                    return 2131298288;
                }
            }
            public static int TxtVirtZoneNoTempNotificationSubtitle {
                get {
                    return 2131298289;
                }
            }
            public static int TxtVirtZoneNoTempNotificationTitle {
                get {
                    return 2131298290;
                }
            }
            public static int TxtWifiPassword {
                get {
                    return 2131298291;
                }
            }
            public static int UserProfile_ButtonBottom {
                get {
                    return 2131298292;
                }
            }
            public static int UserProfile_ButtonTop {
                get {
                    return 2131298293;
                }
            }
            public static int UserProfile_RootView {
                get {
                    return 2131298294;
                }
            }
            public static int ViewFanFlameNrs {
                get {
                    return 2131298295;
                }
            }
            public static int ViewImageFlameFan {
                get {
                    return 2131298296;
                }
            }
            public static int ViewImageFlameFanSmall {
                get {
                    return 2131298297;
                }
            }
            public static int VirtZoneNoTempNotificationbottomSheetBar {
                get {
                    return 2131298298;
                }
            }
            public static int WebView1 {
                get {
                    return 2131298299;
                }
            }
            public static int WiFiConfigError_backButton {
                get {
                    return 2131298300;
                }
            }
            public static int WiFiConfig_NotInList {
                get {
                    return 2131298301;
                }
            }
            public static int WiFiConfig_Step1_LinearLayout {
                get {
                    return 2131298302;
                }
            }
            public static int WiFiConfig_Step2_CloseButton {
                get {
                    return 2131298303;
                }
            }
            public static int WiFiConfig_Step2_ConnectButton {
                get {
                    return 2131298304;
                }
            }
            public static int WiFiConfig_Step2_ManualDhcp_CheckBox {
                get {
                    return 2131298305;
                }
            }
            public static int WiFiConfig_Step2_ManualDhcp_DhcpEditText {
                get {
                    return 2131298306;
                }
            }
            public static int WiFiConfig_Step2_ManualDhcp_DnsEditText {
                get {
                    return 2131298307;
                }
            }
            public static int WiFiConfig_Step2_ManualDhcp_GatewayEditText {
                get {
                    return 2131298308;
                }
            }
            public static int WiFiConfig_Step2_ManualDhcp_IpEditText {
                get {
                    return 2131298309;
                }
            }
            public static int WiFiConfig_Step2_PasswordVisibility_IV {
                get {
                    return 2131298310;
                }
            }
            public static int WiFiConfig_Step2_Password_EditText {
                get {
                    return 2131298311;
                }
            }
            public static int WiFiConfig_Step2_RelativeLayout {
                get {
                    return 2131298312;
                }
            }
            public static int WiFiConfig_Step2_SecuritySpinner {
                get {
                    return 2131298313;
                }
            }
            public static int WiFiConfig_Step2_Ssid_TextView {
                get {
                    return 2131298314;
                }
            }
            public static int WiFiConfig_Step3_CloseButton {
                get {
                    return 2131298315;
                }
            }
            public static int WiFiConfig_Step3_SerialNumberUnit_TextView {
                get {
                    return 2131298316;
                }
            }
            public static int action_history_list_view {
                get {
                    return 2131298317;
                }
            }
            public static int activity_btn_add_virtual_zone {
                get {
                    return 2131298318;
                }
            }
            public static int activity_name_tv {
                get {
                    return 2131298319;
                }
            }
            public static int autoConfigurationBtn {
                get {
                    return 2131298320;
                }
            }
            public static int basementImageDialog {
                get {
                    return 2131298321;
                }
            }
            public static int blockingErrorIcon {
                get {
                    return 2131298322;
                }
            }
            public static int board_knob {
                get {
                    return 2131298323;
                }
            }
            public static int body {
                get {
                    return 2131298324;
                }
            }
            public static int bottomBar {
                get {
                    return 2131298325;
                }
            }
            public static int bottomIndicator {
                get {
                    return 2131298326;
                }
            }
            public static int btnAbort {
                get {
                    return 2131298327;
                }
            }
            public static int btnAdd {
                get {
                    return 2131298328;
                }
            }
            public static int btnAdvancedSettings {
                get {
                    return 2131298329;
                }
            }
            public static int btnAlwaysOn {
                get {
                    return 2131298330;
                }
            }
            public static int btnApplyHoliday {
                get {
                    return 2131298331;
                }
            }
            public static int btnAssistence {
                get {
                    return 2131298332;
                }
            }
            public static int btnBack {
                get {
                    return 2131298333;
                }
            }
            public static int btnBackPressureWiz {
                get {
                    return 2131298334;
                }
            }
            public static int btnBackToApp {
                get {
                    return 2131298335;
                }
            }
            public static int btnCancel {
                get {
                    return 2131298336;
                }
            }
            public static int btnChangePlantLocation {
                get {
                    return 2131298337;
                }
            }
            public static int btnChangeTemp {
                get {
                    return 2131298338;
                }
            }
            public static int btnClose {
                get {
                    return 2131298339;
                }
            }
            public static int btnCloseSoftGating {
                get {
                    return 2131298340;
                }
            }
            public static int btnConfirm {
                get {
                    return 2131298341;
                }
            }
            public static int btnCsGwWifiConfigAndroid {
                get {
                    return 2131298342;
                }
            }
            public static int btnDelete {
                get {
                    return 2131298343;
                }
            }
            public static int btnDemo {
                get {
                    return 2131298344;
                }
            }
            public static int btnDetails {
                get {
                    return 2131298345;
                }
            }
            public static int btnDhwExp {
                get {
                    return 2131298346;
                }
            }
            public static int btnDiaCancel {
                get {
                    return 2131298347;
                }
            }
            public static int btnDiaOk {
                get {
                    return 2131298348;
                }
            }
            public static int btnEcoTempExp {
                get {
                    return 2131298349;
                }
            }
            public static int btnEditPlant {
                get {
                    return 2131298350;
                }
            }
            public static int btnEditProfile {
                get {
                    return 2131298351;
                }
            }
            public static int btnEnterHiddenNetwork {
                get {
                    return 2131298352;
                }
            }
            public static int btnFamilyDays {
                get {
                    return 2131298353;
                }
            }
            public static int btnFinish {
                get {
                    return 2131298354;
                }
            }
            public static int btnForgotPassword {
                get {
                    return 2131298355;
                }
            }
            public static int btnGeoExp {
                get {
                    return 2131298356;
                }
            }
            public static int btnGoOn {
                get {
                    return 2131298357;
                }
            }
            public static int btnGoToWifiSettings {
                get {
                    return 2131298358;
                }
            }
            public static int btnHeatingCooling {
                get {
                    return 2131298359;
                }
            }
            public static int btnHideSmartSchedulingBanner {
                get {
                    return 2131298360;
                }
            }
            public static int btnIgnore {
                get {
                    return 2131298361;
                }
            }
            public static int btnLandingAddDevice {
                get {
                    return 2131298362;
                }
            }
            public static int btnLogin {
                get {
                    return 2131298363;
                }
            }
            public static int btnLogout {
                get {
                    return 2131298364;
                }
            }
            public static int btnManual {
                get {
                    return 2131298365;
                }
            }
            public static int btnMidday {
                get {
                    return 2131298366;
                }
            }
            public static int btnMultiPlant {
                get {
                    return 2131298367;
                }
            }
            public static int btnNewAccount {
                get {
                    return 2131298368;
                }
            }
            public static int btnNext {
                get {
                    return 2131298369;
                }
            }
            public static int btnNextPressureWiz {
                get {
                    return 2131298370;
                }
            }
            public static int btnNoLunch {
                get {
                    return 2131298371;
                }
            }
            public static int btnOk {
                get {
                    return 2131298372;
                }
            }
            public static int btnPlant1 {
                get {
                    return 2131298373;
                }
            }
            public static int btnPlant10 {
                get {
                    return 2131298374;
                }
            }
            public static int btnPlant2 {
                get {
                    return 2131298375;
                }
            }
            public static int btnPlant3 {
                get {
                    return 2131298376;
                }
            }
            public static int btnPlant4 {
                get {
                    return 2131298377;
                }
            }
            public static int btnPlant5 {
                get {
                    return 2131298378;
                }
            }
            public static int btnPlant6 {
                get {
                    return 2131298379;
                }
            }
            public static int btnPlant7 {
                get {
                    return 2131298380;
                }
            }
            public static int btnPlant8 {
                get {
                    return 2131298381;
                }
            }
            public static int btnPlant9 {
                get {
                    return 2131298382;
                }
            }
            public static int btnProfile {
                get {
                    return 2131298383;
                }
            }
            public static int btnProgExp {
                get {
                    return 2131298384;
                }
            }
            public static int btnProgram {
                get {
                    return 2131298385;
                }
            }
            public static int btnReadMore {
                get {
                    return 2131298386;
                }
            }
            public static int btnReconfigureWifi {
                get {
                    return 2131298387;
                }
            }
            public static int btnRefreshPlantNotExistsError {
                get {
                    return 2131298388;
                }
            }
            public static int btnRefreshPreHeatingError {
                get {
                    return 2131298389;
                }
            }
            public static int btnRefreshServerError {
                get {
                    return 2131298390;
                }
            }
            public static int btnResetStatistics {
                get {
                    return 2131298391;
                }
            }
            public static int btnResync {
                get {
                    return 2131298392;
                }
            }
            public static int btnRetry {
                get {
                    return 2131298393;
                }
            }
            public static int btnSave {
                get {
                    return 2131298394;
                }
            }
            public static int btnSaveAs {
                get {
                    return 2131298395;
                }
            }
            public static int btnSaveAsScenario {
                get {
                    return 2131298396;
                }
            }
            public static int btnScenario {
                get {
                    return 2131298397;
                }
            }
            public static int btnScenariosSettings {
                get {
                    return 2131298398;
                }
            }
            public static int btnSendErrorReport {
                get {
                    return 2131298399;
                }
            }
            public static int btnShowHidePassword {
                get {
                    return 2131298400;
                }
            }
            public static int btnShowHidePreHeatingInfo {
                get {
                    return 2131298401;
                }
            }
            public static int btnShowHideProgrammingInfo {
                get {
                    return 2131298402;
                }
            }
            public static int btnShowWifiList {
                get {
                    return 2131298403;
                }
            }
            public static int btnSkipWifiConfigure {
                get {
                    return 2131298404;
                }
            }
            public static int btnSoftGatingDontKnow {
                get {
                    return 2131298405;
                }
            }
            public static int btnSoftGatingShare {
                get {
                    return 2131298406;
                }
            }
            public static int btnSub {
                get {
                    return 2131298407;
                }
            }
            public static int btnSwitch {
                get {
                    return 2131298408;
                }
            }
            public static int btnTryRealsenseBtn {
                get {
                    return 2131298409;
                }
            }
            public static int btnTryToConnect {
                get {
                    return 2131298410;
                }
            }
            public static int btnUserProfile {
                get {
                    return 2131298411;
                }
            }
            public static int btn_active_program {
                get {
                    return 2131298412;
                }
            }
            public static int btn_add_guest {
                get {
                    return 2131298413;
                }
            }
            public static int btn_add_plant {
                get {
                    return 2131298414;
                }
            }
            public static int btn_apply {
                get {
                    return 2131298415;
                }
            }
            public static int btn_delete_holiday {
                get {
                    return 2131298416;
                }
            }
            public static int btn_edit {
                get {
                    return 2131298417;
                }
            }
            public static int btn_edit_program {
                get {
                    return 2131298418;
                }
            }
            public static int btn_error_details {
                get {
                    return 2131298419;
                }
            }
            public static int btn_read_more {
                get {
                    return 2131298420;
                }
            }
            public static int btn_remove {
                get {
                    return 2131298421;
                }
            }
            public static int btn_sendInvite {
                get {
                    return 2131298422;
                }
            }
            public static int btn_turn_bsb_zone {
                get {
                    return 2131298423;
                }
            }
            public static int buttonApply {
                get {
                    return 2131298424;
                }
            }
            public static int buttonRemove {
                get {
                    return 2131298425;
                }
            }
            public static int button_add_plant {
                get {
                    return 2131298426;
                }
            }
            public static int button_continue {
                get {
                    return 2131298427;
                }
            }
            public static int button_resellersNearToYou {
                get {
                    return 2131298428;
                }
            }
            public static int button_skip {
                get {
                    return 2131298429;
                }
            }
            public static int buttonsContainer {
                get {
                    return 2131298430;
                }
            }
            public static int cameraPreparationFailLayout {
                get {
                    return 2131298431;
                }
            }
            public static int cameraPreparationLayout {
                get {
                    return 2131298432;
                }
            }
            public static int cameraPreparationSuccessLayout {
                get {
                    return 2131298433;
                }
            }
            public static int cancel {
                get {
                    return 2131298434;
                }
            }
            public static int cancelButton {
                get {
                    return 2131298435;
                }
            }
            public static int cardConsumptionsCheck {
                get {
                    return 2131298436;
                }
            }
            public static int cardDhw {
                get {
                    return 2131298437;
                }
            }
            public static int cardEcoTemp {
                get {
                    return 2131298438;
                }
            }
            public static int cardFlameState {
                get {
                    return 2131298439;
                }
            }
            public static int cardGeo {
                get {
                    return 2131298440;
                }
            }
            public static int cardGeofencing {
                get {
                    return 2131298441;
                }
            }
            public static int cardGuide {
                get {
                    return 2131298442;
                }
            }
            public static int cardHeatingPumpState {
                get {
                    return 2131298443;
                }
            }
            public static int cardOptimumStart {
                get {
                    return 2131298444;
                }
            }
            public static int cardPlantHeating {
                get {
                    return 2131298445;
                }
            }
            public static int cardPreHeating {
                get {
                    return 2131298446;
                }
            }
            public static int cardPressureState {
                get {
                    return 2131298447;
                }
            }
            public static int cardProg {
                get {
                    return 2131298448;
                }
            }
            public static int cardResistanceState {
                get {
                    return 2131298449;
                }
            }
            public static int cardSetTemperature {
                get {
                    return 2131298450;
                }
            }
            public static int cardSmartScheduling {
                get {
                    return 2131298451;
                }
            }
            public static int cardSmartSchedulingBanner {
                get {
                    return 2131298452;
                }
            }
            public static int cardVmcState {
                get {
                    return 2131298453;
                }
            }
            public static int cardWaterManagement {
                get {
                    return 2131298454;
                }
            }
            public static int cardWeeklyProg {
                get {
                    return 2131298455;
                }
            }
            public static int card_donut {
                get {
                    return 2131298456;
                }
            }
            public static int card_trend {
                get {
                    return 2131298457;
                }
            }
            public static int catInfo {
                get {
                    return 2131298458;
                }
            }
            public static int catProfilePanel {
                get {
                    return 2131298459;
                }
            }
            public static int cbAdmin1 {
                get {
                    return 2131298460;
                }
            }
            public static int cbAdmin2 {
                get {
                    return 2131298461;
                }
            }
            public static int cbCity {
                get {
                    return 2131298462;
                }
            }
            public static int cbCountry {
                get {
                    return 2131298463;
                }
            }
            public static int cb_administrativeLevel1 {
                get {
                    return 2131298464;
                }
            }
            public static int cb_administrativeLevel2 {
                get {
                    return 2131298465;
                }
            }
            public static int cb_city {
                get {
                    return 2131298466;
                }
            }
            public static int cb_country {
                get {
                    return 2131298467;
                }
            }
            public static int centralDateLayout {
                get {
                    return 2131298468;
                }
            }
            public static int chIndicator {
                get {
                    return 2131298469;
                }
            }
            public static int checkBoxPassword {
                get {
                    return 2131298470;
                }
            }
            public static int checkShowDhcp {
                get {
                    return 2131298471;
                }
            }
            public static int checkShowWifiPassword {
                get {
                    return 2131298472;
                }
            }
            public static int checkbox1 {
                get {
                    return 2131298473;
                }
            }
            public static int checkbox2 {
                get {
                    return 2131298474;
                }
            }
            public static int chkDay {
                get {
                    return 2131298475;
                }
            }
            public static int circleIndicator {
                get {
                    return 2131298476;
                }
            }
            public static int comfortTemperature {
                get {
                    return 2131298477;
                }
            }
            public static int concet_layout {
                get {
                    return 2131298478;
                }
            }
            public static int configure_wifi_network_btn_abort {
                get {
                    return 2131298479;
                }
            }
            public static int configure_wifi_network_btn_next {
                get {
                    return 2131298480;
                }
            }
            public static int configure_wifi_network_lbl_insert_wifi_password_layout {
                get {
                    return 2131298481;
                }
            }
            public static int configure_wifi_network_main_layout {
                get {
                    return 2131298482;
                }
            }
            public static int configure_wifi_presentation_images_layout {
                get {
                    return 2131298483;
                }
            }
            public static int container {
                get {
                    return 2131298484;
                }
            }
            public static int content {
                get {
                    return 2131298485;
                }
            }
            public static int contentArea {
                get {
                    return 2131298486;
                }
            }
            public static int contentFrame {
                get {
                    return 2131298487;
                }
            }
            public static int content_area {
                get {
                    return 2131298488;
                }
            }
            public static int content_frame {
                get {
                    return 2131298489;
                }
            }
            public static int contextBar {
                get {
                    return 2131298490;
                }
            }
            public static int ctcCTR {
                get {
                    return 2131298491;
                }
            }
            public static int ctcCTRBalloon {
                get {
                    return 2131298492;
                }
            }
            public static int ctcCloudOff {
                get {
                    return 2131298493;
                }
            }
            public static int ctcCloudOn {
                get {
                    return 2131298494;
                }
            }
            public static int ctcCollector {
                get {
                    return 2131298495;
                }
            }
            public static int ctcCurrentTemp {
                get {
                    return 2131298496;
                }
            }
            public static int ctcCurrentTemp1 {
                get {
                    return 2131298497;
                }
            }
            public static int ctcCurrentTempArrow {
                get {
                    return 2131298498;
                }
            }
            public static int ctcCurrentTempBalloon {
                get {
                    return 2131298499;
                }
            }
            public static int ctcCurrentTempCloud {
                get {
                    return 2131298500;
                }
            }
            public static int ctcCurrentTempStat {
                get {
                    return 2131298501;
                }
            }
            public static int ctcCurrentTempStat1 {
                get {
                    return 2131298502;
                }
            }
            public static int ctcECurve {
                get {
                    return 2131298503;
                }
            }
            public static int ctcFloorHeatting {
                get {
                    return 2131298504;
                }
            }
            public static int ctcFlowStats {
                get {
                    return 2131298505;
                }
            }
            public static int ctcReturnStats {
                get {
                    return 2131298506;
                }
            }
            public static int ctcTempStats {
                get {
                    return 2131298507;
                }
            }
            public static int ctcTimeProg {
                get {
                    return 2131298508;
                }
            }
            public static int ctvClose {
                get {
                    return 2131298509;
                }
            }
            public static int datePicker {
                get {
                    return 2131298510;
                }
            }
            public static int deroga_geofencing_fragment_container {
                get {
                    return 2131298511;
                }
            }
            public static int description {
                get {
                    return 2131298512;
                }
            }
            public static int dhwIndicator {
                get {
                    return 2131298513;
                }
            }
            public static int diagnosticsContainer {
                get {
                    return 2131298514;
                }
            }
            public static int dialog_button_cancel {
                get {
                    return 2131298515;
                }
            }
            public static int diforGatewaySerialNumbel {
                get {
                    return 2131298516;
                }
            }
            public static int dlg_button_cancel {
                get {
                    return 2131298517;
                }
            }
            public static int dlg_button_done {
                get {
                    return 2131298518;
                }
            }
            public static int dlg_message {
                get {
                    return 2131298519;
                }
            }
            public static int dlg_title {
                get {
                    return 2131298520;
                }
            }
            public static int drawerLayout {
                get {
                    return 2131298521;
                }
            }
            public static int drawer_recycler_view {
                get {
                    return 2131298522;
                }
            }
            public static int eco_temperature {
                get {
                    return 2131298523;
                }
            }
            public static int economyTemperature {
                get {
                    return 2131298524;
                }
            }
            public static int edt_Email {
                get {
                    return 2131298525;
                }
            }
            public static int elementi {
                get {
                    return 2131298526;
                }
            }
            public static int energyOptimizationSwitch {
                get {
                    return 2131298527;
                }
            }
            public static int energyTips {
                get {
                    return 2131298528;
                }
            }
            public static int enterButton {
                get {
                    return 2131298529;
                }
            }
            public static int errorActivity_Image {
                get {
                    return 2131298530;
                }
            }
            public static int errorActivity_LytAssistanceProfile {
                get {
                    return 2131298531;
                }
            }
            public static int errorActivity_LytEmail {
                get {
                    return 2131298532;
                }
            }
            public static int errorActivity_LytPhone {
                get {
                    return 2131298533;
                }
            }
            public static int errorActivity_TxtEmail {
                get {
                    return 2131298534;
                }
            }
            public static int errorActivity_TxtErrorCode {
                get {
                    return 2131298535;
                }
            }
            public static int errorActivity_TxtErrorDescription {
                get {
                    return 2131298536;
                }
            }
            public static int errorActivity_TxtPhone {
                get {
                    return 2131298537;
                }
            }
            public static int expiresOnIndicator {
                get {
                    return 2131298538;
                }
            }
            public static int expiresOnPrompt {
                get {
                    return 2131298539;
                }
            }
            public static int expiresOnText {
                get {
                    return 2131298540;
                }
            }
            public static int fanIcon {
                get {
                    return 2131298541;
                }
            }
            public static int first12HoursTextView {
                get {
                    return 2131298542;
                }
            }
            public static int first2weeksTextView {
                get {
                    return 2131298543;
                }
            }
            public static int first6MonthsTextView {
                get {
                    return 2131298544;
                }
            }
            public static int flameIcon {
                get {
                    return 2131298545;
                }
            }
            public static int footer {
                get {
                    return 2131298546;
                }
            }
            public static int frag_derogatemp_dindicator {
                get {
                    return 2131298547;
                }
            }
            public static int frag_derogatemp_templist {
                get {
                    return 2131298548;
                }
            }
            public static int frag_derogatime_timelist {
                get {
                    return 2131298549;
                }
            }
            public static int frame {
                get {
                    return 2131298550;
                }
            }
            public static int frg_GuestList_Container {
                get {
                    return 2131298551;
                }
            }
            public static int friday {
                get {
                    return 2131298552;
                }
            }
            public static int fridayDataKeysContainer {
                get {
                    return 2131298553;
                }
            }
            public static int fridayTimebarView {
                get {
                    return 2131298554;
                }
            }
            public static int geofencing_btn_setGeofences {
                get {
                    return 2131298555;
                }
            }
            public static int geofencing_sw_geofencing {
                get {
                    return 2131298556;
                }
            }
            public static int geofencing_txt_high {
                get {
                    return 2131298557;
                }
            }
            public static int geofencing_txt_low {
                get {
                    return 2131298558;
                }
            }
            public static int geofencing_txt_medium {
                get {
                    return 2131298559;
                }
            }
            public static int geofencing_txt_numOfDevices {
                get {
                    return 2131298560;
                }
            }
            public static int geofencing_txt_position {
                get {
                    return 2131298561;
                }
            }
            public static int graphColumnsLayout {
                get {
                    return 2131298562;
                }
            }
            public static int history_item_img {
                get {
                    return 2131298563;
                }
            }
            public static int history_item_text {
                get {
                    return 2131298564;
                }
            }
            public static int homeBullet {
                get {
                    return 2131298565;
                }
            }
            public static int homeIndicator {
                get {
                    return 2131298566;
                }
            }
            public static int homePager {
                get {
                    return 2131298567;
                }
            }
            public static int homeTabLayout {
                get {
                    return 2131298568;
                }
            }
            public static int home_central_text_wrapper {
                get {
                    return 2131298569;
                }
            }
            public static int home_knob {
                get {
                    return 2131298570;
                }
            }
            public static int home_knob_step_button {
                get {
                    return 2131298571;
                }
            }
            public static int home_swipe_container {
                get {
                    return 2131298572;
                }
            }
            public static int ic_toolbar_burger {
                get {
                    return 2131298573;
                }
            }
            public static int ic_toolbar_title {
                get {
                    return 2131298574;
                }
            }
            public static int ico_settings {
                get {
                    return 2131298575;
                }
            }
            public static int icon {
                get {
                    return 2131298576;
                }
            }
            public static int iconNotifications {
                get {
                    return 2131298577;
                }
            }
            public static int iconTemperature {
                get {
                    return 2131298578;
                }
            }
            public static int icon_be_logo {
                get {
                    return 2131298579;
                }
            }
            public static int icon_syvono_logo {
                get {
                    return 2131298580;
                }
            }
            public static int imageFlameFanNrs {
                get {
                    return 2131298581;
                }
            }
            public static int images_flame_fan {
                get {
                    return 2131298582;
                }
            }
            public static int images_flame_fan_center {
                get {
                    return 2131298583;
                }
            }
            public static int images_flame_fan_small {
                get {
                    return 2131298584;
                }
            }
            public static int imgAdd {
                get {
                    return 2131298585;
                }
            }
            public static int imgAddArrow {
                get {
                    return 2131298586;
                }
            }
            public static int imgAuto {
                get {
                    return 2131298587;
                }
            }
            public static int imgBody {
                get {
                    return 2131298588;
                }
            }
            public static int imgBoost {
                get {
                    return 2131298589;
                }
            }
            public static int imgCircle {
                get {
                    return 2131298590;
                }
            }
            public static int imgCircleExt {
                get {
                    return 2131298591;
                }
            }
            public static int imgCircleInt {
                get {
                    return 2131298592;
                }
            }
            public static int imgCircleMed {
                get {
                    return 2131298593;
                }
            }
            public static int imgComfort {
                get {
                    return 2131298594;
                }
            }
            public static int imgConfig {
                get {
                    return 2131298595;
                }
            }
            public static int imgDhwExp {
                get {
                    return 2131298596;
                }
            }
            public static int imgEcoTempExp {
                get {
                    return 2131298597;
                }
            }
            public static int imgFlameState {
                get {
                    return 2131298598;
                }
            }
            public static int imgGeoExp {
                get {
                    return 2131298599;
                }
            }
            public static int imgHeatingPump {
                get {
                    return 2131298600;
                }
            }
            public static int imgLike {
                get {
                    return 2131298601;
                }
            }
            public static int imgModalityAccordionArrow {
                get {
                    return 2131298602;
                }
            }
            public static int imgNoLike {
                get {
                    return 2131298603;
                }
            }
            public static int imgOval {
                get {
                    return 2131298604;
                }
            }
            public static int imgPressureState {
                get {
                    return 2131298605;
                }
            }
            public static int imgProgExp {
                get {
                    return 2131298606;
                }
            }
            public static int imgReduced {
                get {
                    return 2131298607;
                }
            }
            public static int imgRefresh {
                get {
                    return 2131298608;
                }
            }
            public static int imgRemove {
                get {
                    return 2131298609;
                }
            }
            public static int imgRemoveArrow {
                get {
                    return 2131298610;
                }
            }
            public static int imgResistanceState {
                get {
                    return 2131298611;
                }
            }
            public static int imgSettings {
                get {
                    return 2131298612;
                }
            }
            public static int imgSilence {
                get {
                    return 2131298613;
                }
            }
            public static int imgSingleCardState {
                get {
                    return 2131298614;
                }
            }
            public static int imgStateIcon {
                get {
                    return 2131298615;
                }
            }
            public static int imgVmcState {
                get {
                    return 2131298616;
                }
            }
            public static int imgWifi {
                get {
                    return 2131298617;
                }
            }
            public static int img_central_image {
                get {
                    return 2131298618;
                }
            }
            public static int img_discover {
                get {
                    return 2131298619;
                }
            }
            public static int img_information {
                get {
                    return 2131298620;
                }
            }
            public static int img_itemIcon {
                get {
                    return 2131298621;
                }
            }
            public static int img_item_icon {
                get {
                    return 2131298622;
                }
            }
            public static int img_item_mod_op {
                get {
                    return 2131298623;
                }
            }
            public static int img_left {
                get {
                    return 2131298624;
                }
            }
            public static int img_off {
                get {
                    return 2131298625;
                }
            }
            public static int img_program {
                get {
                    return 2131298626;
                }
            }
            public static int img_right {
                get {
                    return 2131298627;
                }
            }
            public static int item_vmc_icon {
                get {
                    return 2131298628;
                }
            }
            public static int item_vmc_subtitle {
                get {
                    return 2131298629;
                }
            }
            public static int item_vmc_title {
                get {
                    return 2131298630;
                }
            }
            public static int itemsList {
                get {
                    return 2131298631;
                }
            }
            public static int ivBack {
                get {
                    return 2131298632;
                }
            }
            public static int ivPower {
                get {
                    return 2131298633;
                }
            }
            public static int ivTemp {
                get {
                    return 2131298634;
                }
            }
            public static int iv_derogate_icon {
                get {
                    return 2131298635;
                }
            }
            public static int knob_button {
                get {
                    return 2131298636;
                }
            }
            public static int knob_icons {
                get {
                    return 2131298637;
                }
            }
            public static int last24hView {
                get {
                    return 2131298638;
                }
            }
            public static int last2weeksTextView {
                get {
                    return 2131298639;
                }
            }
            public static int last6MonthsTextView {
                get {
                    return 2131298640;
                }
            }
            public static int layoutWifi {
                get {
                    return 2131298641;
                }
            }
            public static int layout_container {
                get {
                    return 2131298642;
                }
            }
            public static int layout_parent {
                get {
                    return 2131298643;
                }
            }
            public static int lbLoading {
                get {
                    return 2131298644;
                }
            }
            public static int lblAccessPointNotFound {
                get {
                    return 2131298645;
                }
            }
            public static int lblBody {
                get {
                    return 2131298646;
                }
            }
            public static int lblConfirmAssociation {
                get {
                    return 2131298647;
                }
            }
            public static int lblDhwBody {
                get {
                    return 2131298648;
                }
            }
            public static int lblDhwExp {
                get {
                    return 2131298649;
                }
            }
            public static int lblDhwTitle {
                get {
                    return 2131298650;
                }
            }
            public static int lblEcoTempBody {
                get {
                    return 2131298651;
                }
            }
            public static int lblEcoTempExp {
                get {
                    return 2131298652;
                }
            }
            public static int lblEcoTempTitle {
                get {
                    return 2131298653;
                }
            }
            public static int lblGeoBody {
                get {
                    return 2131298654;
                }
            }
            public static int lblGeoExp {
                get {
                    return 2131298655;
                }
            }
            public static int lblGeoTitle {
                get {
                    return 2131298656;
                }
            }
            public static int lblProgBody {
                get {
                    return 2131298657;
                }
            }
            public static int lblProgExp {
                get {
                    return 2131298658;
                }
            }
            public static int lblProgTitle {
                get {
                    return 2131298659;
                }
            }
            public static int lblSerialNumber {
                get {
                    return 2131298660;
                }
            }
            public static int lblTitle {
                get {
                    return 2131298661;
                }
            }
            public static int lblWaitingToDetectTheDevice {
                get {
                    return 2131298662;
                }
            }
            public static int leftBullet {
                get {
                    return 2131298663;
                }
            }
            public static int leftmostBullet {
                get {
                    return 2131298664;
                }
            }
            public static int lineBarChart1 {
                get {
                    return 2131298665;
                }
            }
            public static int lineGroup {
                get {
                    return 2131298666;
                }
            }
            public static int linearLayoutParent {
                get {
                    return 2131298667;
                }
            }
            public static int linearList {
                get {
                    return 2131298668;
                }
            }
            public static int linearPageDots {
                get {
                    return 2131298669;
                }
            }
            public static int list {
                get {
                    return 2131298670;
                }
            }
            public static int list_subtitle {
                get {
                    return 2131298671;
                }
            }
            public static int list_title {
                get {
                    return 2131298672;
                }
            }
            public static int llComfort {
                get {
                    return 2131298673;
                }
            }
            public static int llEconomy {
                get {
                    return 2131298674;
                }
            }
            public static int llRoot {
                get {
                    return 2131298675;
                }
            }
            public static int llWater {
                get {
                    return 2131298676;
                }
            }
            public static int llWebView {
                get {
                    return 2131298677;
                }
            }
            public static int lst_ErrorHistory {
                get {
                    return 2131298678;
                }
            }
            public static int lyi_item {
                get {
                    return 2131298679;
                }
            }
            public static int lytAccordionModalityTitle {
                get {
                    return 2131298680;
                }
            }
            public static int lytAccordionTempTitle {
                get {
                    return 2131298681;
                }
            }
            public static int lytAdd {
                get {
                    return 2131298682;
                }
            }
            public static int lytAddOrRemove {
                get {
                    return 2131298683;
                }
            }
            public static int lytAdvancedSettings {
                get {
                    return 2131298684;
                }
            }
            public static int lytAntilegionella {
                get {
                    return 2131298685;
                }
            }
            public static int lytAutoThermoTempSettings {
                get {
                    return 2131298686;
                }
            }
            public static int lytAutoThermoregulation {
                get {
                    return 2131298687;
                }
            }
            public static int lytBackgroundStartBtnIg {
                get {
                    return 2131298688;
                }
            }
            public static int lytBlackOverlay {
                get {
                    return 2131298689;
                }
            }
            public static int lytBtnsBackNext {
                get {
                    return 2131298690;
                }
            }
            public static int lytBufferMode {
                get {
                    return 2131298691;
                }
            }
            public static int lytButtons {
                get {
                    return 2131298692;
                }
            }
            public static int lytComfortSlider {
                get {
                    return 2131298693;
                }
            }
            public static int lytConcludeWizard {
                get {
                    return 2131298694;
                }
            }
            public static int lytConnectNow {
                get {
                    return 2131298695;
                }
            }
            public static int lytCopy {
                get {
                    return 2131298696;
                }
            }
            public static int lytErrorHistory {
                get {
                    return 2131298697;
                }
            }
            public static int lytErrorNotificationSettings {
                get {
                    return 2131298698;
                }
            }
            public static int lytExpander {
                get {
                    return 2131298699;
                }
            }
            public static int lytFifth {
                get {
                    return 2131298700;
                }
            }
            public static int lytFirst {
                get {
                    return 2131298701;
                }
            }
            public static int lytFirstScreen {
                get {
                    return 2131298702;
                }
            }
            public static int lytFlameState {
                get {
                    return 2131298703;
                }
            }
            public static int lytFourth {
                get {
                    return 2131298704;
                }
            }
            public static int lytFreqAntilegionella {
                get {
                    return 2131298705;
                }
            }
            public static int lytGeofencing {
                get {
                    return 2131298706;
                }
            }
            public static int lytHeatingPump {
                get {
                    return 2131298707;
                }
            }
            public static int lytHiddenNetwork {
                get {
                    return 2131298708;
                }
            }
            public static int lytHybridMode {
                get {
                    return 2131298709;
                }
            }
            public static int lytKeyValue {
                get {
                    return 2131298710;
                }
            }
            public static int lytMain {
                get {
                    return 2131298711;
                }
            }
            public static int lytManualDhcp {
                get {
                    return 2131298712;
                }
            }
            public static int lytManualSlider {
                get {
                    return 2131298713;
                }
            }
            public static int lytModalityAccordion {
                get {
                    return 2131298714;
                }
            }
            public static int lytMultiCard {
                get {
                    return 2131298715;
                }
            }
            public static int lytNameScenario {
                get {
                    return 2131298716;
                }
            }
            public static int lytOpHistory {
                get {
                    return 2131298717;
                }
            }
            public static int lytOptimumStart {
                get {
                    return 2131298718;
                }
            }
            public static int lytPlantName {
                get {
                    return 2131298719;
                }
            }
            public static int lytPlantPosition {
                get {
                    return 2131298720;
                }
            }
            public static int lytPreHeatingInfo {
                get {
                    return 2131298721;
                }
            }
            public static int lytPreHeatingMode {
                get {
                    return 2131298722;
                }
            }
            public static int lytProductOnline {
                get {
                    return 2131298723;
                }
            }
            public static int lytProgrammingInfo {
                get {
                    return 2131298724;
                }
            }
            public static int lytReducedSlider {
                get {
                    return 2131298725;
                }
            }
            public static int lytRegisterNow {
                get {
                    return 2131298726;
                }
            }
            public static int lytRemove {
                get {
                    return 2131298727;
                }
            }
            public static int lytResetStatistics {
                get {
                    return 2131298728;
                }
            }
            public static int lytResistanceState {
                get {
                    return 2131298729;
                }
            }
            public static int lytSaveScenario {
                get {
                    return 2131298730;
                }
            }
            public static int lytSecond {
                get {
                    return 2131298731;
                }
            }
            public static int lytSecondScreen {
                get {
                    return 2131298732;
                }
            }
            public static int lytSendErrorReport {
                get {
                    return 2131298733;
                }
            }
            public static int lytSilentMode {
                get {
                    return 2131298734;
                }
            }
            public static int lytSingleButton {
                get {
                    return 2131298735;
                }
            }
            public static int lytSingleCard {
                get {
                    return 2131298736;
                }
            }
            public static int lytSmartScheduling {
                get {
                    return 2131298737;
                }
            }
            public static int lytSolarUnit {
                get {
                    return 2131298738;
                }
            }
            public static int lytStorageTemp {
                get {
                    return 2131298739;
                }
            }
            public static int lytTab1Btn {
                get {
                    return 2131298740;
                }
            }
            public static int lytTab2Btn {
                get {
                    return 2131298741;
                }
            }
            public static int lytTempAccordion {
                get {
                    return 2131298742;
                }
            }
            public static int lytTempAntilegionella {
                get {
                    return 2131298743;
                }
            }
            public static int lytThird {
                get {
                    return 2131298744;
                }
            }
            public static int lytThirdScreen {
                get {
                    return 2131298745;
                }
            }
            public static int lytTimeProgBar {
                get {
                    return 2131298746;
                }
            }
            public static int lytTopDescription {
                get {
                    return 2131298747;
                }
            }
            public static int lytTrendSwitch {
                get {
                    return 2131298748;
                }
            }
            public static int lytVirtualZonesManagement {
                get {
                    return 2131298749;
                }
            }
            public static int lytVirtualZonesSettings {
                get {
                    return 2131298750;
                }
            }
            public static int lytVmcBoostMode {
                get {
                    return 2131298751;
                }
            }
            public static int lytVmcCov {
                get {
                    return 2131298752;
                }
            }
            public static int lytVmcHumidity {
                get {
                    return 2131298753;
                }
            }
            public static int lytVmcImmediateBoostMode {
                get {
                    return 2131298754;
                }
            }
            public static int lytVmcState {
                get {
                    return 2131298755;
                }
            }
            public static int lytWepAuth {
                get {
                    return 2131298756;
                }
            }
            public static int lytWifiConfigured {
                get {
                    return 2131298757;
                }
            }
            public static int lytWifiPassword {
                get {
                    return 2131298758;
                }
            }
            public static int lytZonesName {
                get {
                    return 2131298759;
                }
            }
            public static int lyt_Guest_CurrentFromDay {
                get {
                    return 2131298760;
                }
            }
            public static int lyt_arrow_menu {
                get {
                    return 2131298761;
                }
            }
            public static int lyt_assistance {
                get {
                    return 2131298762;
                }
            }
            public static int lyt_auto {
                get {
                    return 2131298763;
                }
            }
            public static int lyt_bsb_holidays {
                get {
                    return 2131298764;
                }
            }
            public static int lyt_cat_assistance {
                get {
                    return 2131298765;
                }
            }
            public static int lyt_comfort {
                get {
                    return 2131298766;
                }
            }
            public static int lyt_comfort_spacer {
                get {
                    return 2131298767;
                }
            }
            public static int lyt_consumption {
                get {
                    return 2131298768;
                }
            }
            public static int lyt_dhw_settings {
                get {
                    return 2131298769;
                }
            }
            public static int lyt_email {
                get {
                    return 2131298770;
                }
            }
            public static int lyt_error_notifications {
                get {
                    return 2131298771;
                }
            }
            public static int lyt_feature_list {
                get {
                    return 2131298772;
                }
            }
            public static int lyt_holiday_notifications {
                get {
                    return 2131298773;
                }
            }
            public static int lyt_home_knob_center_text {
                get {
                    return 2131298774;
                }
            }
            public static int lyt_home_knob_center_text_medium {
                get {
                    return 2131298775;
                }
            }
            public static int lyt_home_knob_center_text_small {
                get {
                    return 2131298776;
                }
            }
            public static int lyt_item_discover {
                get {
                    return 2131298777;
                }
            }
            public static int lyt_item_guest {
                get {
                    return 2131298778;
                }
            }
            public static int lyt_item_home {
                get {
                    return 2131298779;
                }
            }
            public static int lyt_item_logout {
                get {
                    return 2131298780;
                }
            }
            public static int lyt_item_mod_op {
                get {
                    return 2131298781;
                }
            }
            public static int lyt_item_smart_fun {
                get {
                    return 2131298782;
                }
            }
            public static int lyt_item_time_prog {
                get {
                    return 2131298783;
                }
            }
            public static int lyt_modes_button {
                get {
                    return 2131298784;
                }
            }
            public static int lyt_no_assistance {
                get {
                    return 2131298785;
                }
            }
            public static int lyt_notifications_conteiner {
                get {
                    return 2131298786;
                }
            }
            public static int lyt_off {
                get {
                    return 2131298787;
                }
            }
            public static int lyt_off_spacer {
                get {
                    return 2131298788;
                }
            }
            public static int lyt_overview_switch {
                get {
                    return 2131298789;
                }
            }
            public static int lyt_phone {
                get {
                    return 2131298790;
                }
            }
            public static int lyt_plant_selection {
                get {
                    return 2131298791;
                }
            }
            public static int lyt_plant_settings {
                get {
                    return 2131298792;
                }
            }
            public static int lyt_profile {
                get {
                    return 2131298793;
                }
            }
            public static int lyt_program_notifications {
                get {
                    return 2131298794;
                }
            }
            public static int lyt_recommendations {
                get {
                    return 2131298795;
                }
            }
            public static int lyt_reduced {
                get {
                    return 2131298796;
                }
            }
            public static int lyt_reduced_spacer {
                get {
                    return 2131298797;
                }
            }
            public static int lyt_spacer {
                get {
                    return 2131298798;
                }
            }
            public static int lyt_stackBarContainer {
                get {
                    return 2131298799;
                }
            }
            public static int lyt_support {
                get {
                    return 2131298800;
                }
            }
            public static int lyt_tips {
                get {
                    return 2131298801;
                }
            }
            public static int lyt_trend {
                get {
                    return 2131298802;
                }
            }
            public static int lyt_trend_switch {
                get {
                    return 2131298803;
                }
            }
            public static int lyt_turn_on_plant_notifications {
                get {
                    return 2131298804;
                }
            }
            public static int lyt_turn_on_program_notifications {
                get {
                    return 2131298805;
                }
            }
            public static int lyt_vmc {
                get {
                    return 2131298806;
                }
            }
            public static int lyt_zone_is_on {
                get {
                    return 2131298807;
                }
            }
            public static int mailSwitch {
                get {
                    return 2131298808;
                }
            }
            public static int mainView {
                get {
                    return 2131298809;
                }
            }
            public static int manualModeBtn {
                get {
                    return 2131298810;
                }
            }
            public static int maps_fragment {
                get {
                    return 2131298811;
                }
            }
            public static int modesDescription {
                get {
                    return 2131298812;
                }
            }
            public static int monday {
                get {
                    return 2131298813;
                }
            }
            public static int mondayDataKeysContainer {
                get {
                    return 2131298814;
                }
            }
            public static int mondayTimebarView {
                get {
                    return 2131298815;
                }
            }
            public static int monitorThisDeviceOn {
                get {
                    return 2131298816;
                }
            }
            public static int noDhcpLayout {
                get {
                    return 2131298817;
                }
            }
            public static int notBlockingErrorDialogFragment_btnFixIt {
                get {
                    return 2131298818;
                }
            }
            public static int notBlockingErrorDialogFragment_btnNotShowAgain {
                get {
                    return 2131298819;
                }
            }
            public static int offModeBtn {
                get {
                    return 2131298820;
                }
            }
            public static int ok {
                get {
                    return 2131298821;
                }
            }
            public static int outsideTemperature {
                get {
                    return 2131298822;
                }
            }
            public static int overview_pager {
                get {
                    return 2131298823;
                }
            }
            public static int page_indicator {
                get {
                    return 2131298824;
                }
            }
            public static int pager {
                get {
                    return 2131298825;
                }
            }
            public static int pbLoadPage {
                get {
                    return 2131298826;
                }
            }
            public static int pbProgress {
                get {
                    return 2131298827;
                }
            }
            public static int plantModeToolbar {
                get {
                    return 2131298828;
                }
            }
            public static int plant_button {
                get {
                    return 2131298829;
                }
            }
            public static int pnlNoInternetConnection {
                get {
                    return 2131298830;
                }
            }
            public static int pnlPlantNotExists {
                get {
                    return 2131298831;
                }
            }
            public static int pnlPlantNotExistsNoRemoteControl {
                get {
                    return 2131298832;
                }
            }
            public static int pnlPowerOffFor48H {
                get {
                    return 2131298833;
                }
            }
            public static int pnlPreHeatingError {
                get {
                    return 2131298834;
                }
            }
            public static int profileActivity_LytAppLinked {
                get {
                    return 2131298835;
                }
            }
            public static int profileActivity_LytChangeData {
                get {
                    return 2131298836;
                }
            }
            public static int profileActivity_LytUserPreference {
                get {
                    return 2131298837;
                }
            }
            public static int profileActivity_TxtEmail {
                get {
                    return 2131298838;
                }
            }
            public static int profileActivity_TxtUserName {
                get {
                    return 2131298839;
                }
            }
            public static int progressBar {
                get {
                    return 2131298840;
                }
            }
            public static int progressBar1 {
                get {
                    return 2131298841;
                }
            }
            public static int progressBarLayout {
                get {
                    return 2131298842;
                }
            }
            public static int progressBarWizard {
                get {
                    return 2131298843;
                }
            }
            public static int progressBar_ssidConfigShow {
                get {
                    return 2131298844;
                }
            }
            public static int progressbar {
                get {
                    return 2131298845;
                }
            }
            public static int pushSwitch {
                get {
                    return 2131298846;
                }
            }
            public static int quietModeSwitch {
                get {
                    return 2131298847;
                }
            }
            public static int radioButtonOperativeMode {
                get {
                    return 2131298848;
                }
            }
            public static int rbHoliday {
                get {
                    return 2131298849;
                }
            }
            public static int rbMode {
                get {
                    return 2131298850;
                }
            }
            public static int rbOff {
                get {
                    return 2131298851;
                }
            }
            public static int rbReadAndWrite {
                get {
                    return 2131298852;
                }
            }
            public static int rbReadOnly {
                get {
                    return 2131298853;
                }
            }
            public static int rb_auto {
                get {
                    return 2131298854;
                }
            }
            public static int rb_manu {
                get {
                    return 2131298855;
                }
            }
            public static int recyclerView {
                get {
                    return 2131298856;
                }
            }
            public static int recycler_scenario {
                get {
                    return 2131298857;
                }
            }
            public static int refreshLayout {
                get {
                    return 2131298858;
                }
            }
            public static int rel_toast_layout {
                get {
                    return 2131298859;
                }
            }
            public static int resistorOnIcon {
                get {
                    return 2131298860;
                }
            }
            public static int rgCatRights {
                get {
                    return 2131298861;
                }
            }
            public static int rightBullet {
                get {
                    return 2131298862;
                }
            }
            public static int rightmostBullet {
                get {
                    return 2131298863;
                }
            }
            public static int rlCooling {
                get {
                    return 2131298864;
                }
            }
            public static int rlHoliday {
                get {
                    return 2131298865;
                }
            }
            public static int rlSummer {
                get {
                    return 2131298866;
                }
            }
            public static int rlTimeProgSummer {
                get {
                    return 2131298867;
                }
            }
            public static int rlTimeProgWinter {
                get {
                    return 2131298868;
                }
            }
            public static int rlWinter {
                get {
                    return 2131298869;
                }
            }
            public static int root {
                get {
                    return 2131298870;
                }
            }
            public static int rootLayout {
                get {
                    return 2131298871;
                }
            }
            public static int rvDays {
                get {
                    return 2131298872;
                }
            }
            public static int saturday {
                get {
                    return 2131298873;
                }
            }
            public static int saturdayDataKeysContainer {
                get {
                    return 2131298874;
                }
            }
            public static int saturdayTimebarView {
                get {
                    return 2131298875;
                }
            }
            public static int save {
                get {
                    return 2131298876;
                }
            }
            public static int saveButton {
                get {
                    return 2131298877;
                }
            }
            public static int scanStepPrgBar {
                get {
                    return 2131298878;
                }
            }
            public static int scenarioName {
                get {
                    return 2131298879;
                }
            }
            public static int scenarios {
                get {
                    return 2131298880;
                }
            }
            public static int scrollView {
                get {
                    return 2131298881;
                }
            }
            public static int scrollView1 {
                get {
                    return 2131298882;
                }
            }
            public static int scrollViewLayout {
                get {
                    return 2131298883;
                }
            }
            public static int scrollableLayout {
                get {
                    return 2131298884;
                }
            }
            public static int seekbarSlider {
                get {
                    return 2131298885;
                }
            }
            public static int settings {
                get {
                    return 2131298886;
                }
            }
            public static int settings_paragraph_1 {
                get {
                    return 2131298887;
                }
            }
            public static int singleCardState {
                get {
                    return 2131298888;
                }
            }
            public static int skaTxtInputLayout {
                get {
                    return 2131298889;
                }
            }
            public static int sldSlider {
                get {
                    return 2131298890;
                }
            }
            public static int sldValue {
                get {
                    return 2131298891;
                }
            }
            public static int slider {
                get {
                    return 2131298892;
                }
            }
            public static int sliderValue_slider {
                get {
                    return 2131298893;
                }
            }
            public static int sliderValue_text_title {
                get {
                    return 2131298894;
                }
            }
            public static int sliderValue_text_value {
                get {
                    return 2131298895;
                }
            }
            public static int slp_slider_buttons {
                get {
                    return 2131298896;
                }
            }
            public static int slp_slider_cancel {
                get {
                    return 2131298897;
                }
            }
            public static int slp_slider_comfortSlider {
                get {
                    return 2131298898;
                }
            }
            public static int slp_slider_maxTempSlider {
                get {
                    return 2131298899;
                }
            }
            public static int slp_slider_minTempSlider {
                get {
                    return 2131298900;
                }
            }
            public static int slp_slider_reducedSlider {
                get {
                    return 2131298901;
                }
            }
            public static int slp_slider_save {
                get {
                    return 2131298902;
                }
            }
            public static int slp_slider_text_description {
                get {
                    return 2131298903;
                }
            }
            public static int spTankChangeMode {
                get {
                    return 2131298904;
                }
            }
            public static int spTankHybridMode {
                get {
                    return 2131298905;
                }
            }
            public static int spWepAuth {
                get {
                    return 2131298906;
                }
            }
            public static int spWifiAuth {
                get {
                    return 2131298907;
                }
            }
            public static int sp_period {
                get {
                    return 2131298908;
                }
            }
            public static int sp_periods {
                get {
                    return 2131298909;
                }
            }
            public static int spinnerLayout {
                get {
                    return 2131298910;
                }
            }
            public static int ssidNotInList_Button {
                get {
                    return 2131298911;
                }
            }
            public static int styleArea {
                get {
                    return 2131298912;
                }
            }
            public static int subTitle {
                get {
                    return 2131298913;
                }
            }
            public static int subtitle {
                get {
                    return 2131298914;
                }
            }
            public static int sunday {
                get {
                    return 2131298915;
                }
            }
            public static int sundayDataKeysContainer {
                get {
                    return 2131298916;
                }
            }
            public static int sundayTimebarView {
                get {
                    return 2131298917;
                }
            }
            public static int swBoost {
                get {
                    return 2131298918;
                }
            }
            public static int swQuietMode {
                get {
                    return 2131298919;
                }
            }
            public static int swicthArrow {
                get {
                    return 2131298920;
                }
            }
            public static int swipe {
                get {
                    return 2131298921;
                }
            }
            public static int swipeGesture {
                get {
                    return 2131298922;
                }
            }
            public static int swipe_gesture {
                get {
                    return 2131298923;
                }
            }
            public static int swipe_gesture_vmc {
                get {
                    return 2131298924;
                }
            }
            public static int switchDhw {
                get {
                    return 2131298925;
                }
            }
            public static int switchEcoTemp {
                get {
                    return 2131298926;
                }
            }
            public static int switchEnabled {
                get {
                    return 2131298927;
                }
            }
            public static int switchGeo {
                get {
                    return 2131298928;
                }
            }
            public static int switchLayout {
                get {
                    return 2131298929;
                }
            }
            public static int switchProg {
                get {
                    return 2131298930;
                }
            }
            public static int swtDhcp {
                get {
                    return 2131298931;
                }
            }
            public static int tItem2Title {
                get {
                    return 2131298932;
                }
            }
            public static int tabConsumptionTrend {
                get {
                    return 2131298933;
                }
            }
            public static int tab_donut_layout {
                get {
                    return 2131298934;
                }
            }
            public static int temperature {
                get {
                    return 2131298935;
                }
            }
            public static int textConfirmation {
                get {
                    return 2131298936;
                }
            }
            public static int textEmail {
                get {
                    return 2131298937;
                }
            }
            public static int textGuestName {
                get {
                    return 2131298938;
                }
            }
            public static int textInputAddress {
                get {
                    return 2131298939;
                }
            }
            public static int textInputAdmin1 {
                get {
                    return 2131298940;
                }
            }
            public static int textInputAdmin2 {
                get {
                    return 2131298941;
                }
            }
            public static int textInputCity {
                get {
                    return 2131298942;
                }
            }
            public static int textInputSerialNumber {
                get {
                    return 2131298943;
                }
            }
            public static int textInputSsid {
                get {
                    return 2131298944;
                }
            }
            public static int textItem {
                get {
                    return 2131298945;
                }
            }
            public static int textListDate {
                get {
                    return 2131298946;
                }
            }
            public static int textNextMaintenance {
                get {
                    return 2131298947;
                }
            }
            public static int textTitle {
                get {
                    return 2131298948;
                }
            }
            public static int textview_title {
                get {
                    return 2131298949;
                }
            }
            public static int thursday {
                get {
                    return 2131298950;
                }
            }
            public static int thursdayDataKeysContainer {
                get {
                    return 2131298951;
                }
            }
            public static int thursdayTimebarView {
                get {
                    return 2131298952;
                }
            }
            public static int timeChronosModeBtn {
                get {
                    return 2131298953;
                }
            }
            public static int timePicker {
                get {
                    return 2131298954;
                }
            }
            public static int time_schedules_tilte {
                get {
                    return 2131298955;
                }
            }
            public static int timebar_part_1 {
                get {
                    return 2131298956;
                }
            }
            public static int timebar_part_2 {
                get {
                    return 2131298957;
                }
            }
            public static int timebar_part_3 {
                get {
                    return 2131298958;
                }
            }
            public static int timebar_part_4 {
                get {
                    return 2131298959;
                }
            }
            public static int timebar_part_5 {
                get {
                    return 2131298960;
                }
            }
            public static int timebar_part_6 {
                get {
                    return 2131298961;
                }
            }
            public static int timebar_part_7 {
                get {
                    return 2131298962;
                }
            }
            public static int timebar_part_8 {
                get {
                    return 2131298963;
                }
            }
            public static int tipsListView {
                get {
                    return 2131298964;
                }
            }
            public static int title {
                get {
                    return 2131298965;
                }
            }
            public static int toggleOption {
                get {
                    return 2131298966;
                }
            }
            public static int toggle_btn_automatism {
                get {
                    return 2131298967;
                }
            }
            public static int toolbar {
                get {
                    return 2131298968;
                }
            }
            public static int toolbarFragment {
                get {
                    return 2131298969;
                }
            }
            public static int toolbar_action_bar {
                get {
                    return 2131298970;
                }
            }
            public static int tuesday {
                get {
                    return 2131298971;
                }
            }
            public static int tuesdayDataKeysContainer {
                get {
                    return 2131298972;
                }
            }
            public static int tuesdayTimebarView {
                get {
                    return 2131298973;
                }
            }
            public static int tvCCT {
                get {
                    return 2131298974;
                }
            }
            public static int tvCity {
                get {
                    return 2131298975;
                }
            }
            public static int tvCurrentTempStat1T {
                get {
                    return 2131298976;
                }
            }
            public static int tvCurrentTempStatT {
                get {
                    return 2131298977;
                }
            }
            public static int tvFlowCppText {
                get {
                    return 2131298978;
                }
            }
            public static int tvLogin {
                get {
                    return 2131298979;
                }
            }
            public static int tvService {
                get {
                    return 2131298980;
                }
            }
            public static int tvTempStatsTitle {
                get {
                    return 2131298981;
                }
            }
            public static int tvTempStatsTitle2 {
                get {
                    return 2131298982;
                }
            }
            public static int txtAccordionModality {
                get {
                    return 2131298983;
                }
            }
            public static int txtAccordionTemp {
                get {
                    return 2131298984;
                }
            }
            public static int txtAddress {
                get {
                    return 2131298985;
                }
            }
            public static int txtAdmin1 {
                get {
                    return 2131298986;
                }
            }
            public static int txtAdmin2 {
                get {
                    return 2131298987;
                }
            }
            public static int txtAntilegionella {
                get {
                    return 2131298988;
                }
            }
            public static int txtAutoThermoTempSubtitle {
                get {
                    return 2131298989;
                }
            }
            public static int txtAutoThermoTempTitle {
                get {
                    return 2131298990;
                }
            }
            public static int txtAutoThermoregulation {
                get {
                    return 2131298991;
                }
            }
            public static int txtBar1 {
                get {
                    return 2131298992;
                }
            }
            public static int txtBar2 {
                get {
                    return 2131298993;
                }
            }
            public static int txtBar3 {
                get {
                    return 2131298994;
                }
            }
            public static int txtBody {
                get {
                    return 2131298995;
                }
            }
            public static int txtBodyTitle {
                get {
                    return 2131298996;
                }
            }
            public static int txtBufferMode {
                get {
                    return 2131298997;
                }
            }
            public static int txtCardTitle {
                get {
                    return 2131298998;
                }
            }
            public static int txtCatAddress {
                get {
                    return 2131298999;
                }
            }
            public static int txtCatCity {
                get {
                    return 2131299000;
                }
            }
            public static int txtCatInfo {
                get {
                    return 2131299001;
                }
            }
            public static int txtCatName {
                get {
                    return 2131299002;
                }
            }
            public static int txtCatPhone {
                get {
                    return 2131299003;
                }
            }
            public static int txtCatRights {
                get {
                    return 2131299004;
                }
            }
            public static int txtCenterUnit {
                get {
                    return 2131299005;
                }
            }
            public static int txtCity {
                get {
                    return 2131299006;
                }
            }
            public static int txtCmBody {
                get {
                    return 2131299007;
                }
            }
            public static int txtCmSubject {
                get {
                    return 2131299008;
                }
            }
            public static int txtComfortTemp {
                get {
                    return 2131299009;
                }
            }
            public static int txtComment {
                get {
                    return 2131299010;
                }
            }
            public static int txtContext {
                get {
                    return 2131299011;
                }
            }
            public static int txtCountry {
                get {
                    return 2131299012;
                }
            }
            public static int txtCurrency {
                get {
                    return 2131299013;
                }
            }
            public static int txtDate {
                get {
                    return 2131299014;
                }
            }
            public static int txtDayOfWeek {
                get {
                    return 2131299015;
                }
            }
            public static int txtDescription {
                get {
                    return 2131299016;
                }
            }
            public static int txtDns {
                get {
                    return 2131299017;
                }
            }
            public static int txtEconomyTemp {
                get {
                    return 2131299018;
                }
            }
            public static int txtEditEndTime {
                get {
                    return 2131299019;
                }
            }
            public static int txtEditStartTime {
                get {
                    return 2131299020;
                }
            }
            public static int txtEmail {
                get {
                    return 2131299021;
                }
            }
            public static int txtEnergy {
                get {
                    return 2131299022;
                }
            }
            public static int txtEnergyLow {
                get {
                    return 2131299023;
                }
            }
            public static int txtEnergyUp {
                get {
                    return 2131299024;
                }
            }
            public static int txtError1 {
                get {
                    return 2131299025;
                }
            }
            public static int txtError2 {
                get {
                    return 2131299026;
                }
            }
            public static int txtError3 {
                get {
                    return 2131299027;
                }
            }
            public static int txtError4 {
                get {
                    return 2131299028;
                }
            }
            public static int txtFlameState {
                get {
                    return 2131299029;
                }
            }
            public static int txtFreqAntilegionella {
                get {
                    return 2131299030;
                }
            }
            public static int txtGateway {
                get {
                    return 2131299031;
                }
            }
            public static int txtGatewayName {
                get {
                    return 2131299032;
                }
            }
            public static int txtGatewaySerial {
                get {
                    return 2131299033;
                }
            }
            public static int txtGeofencingState {
                get {
                    return 2131299034;
                }
            }
            public static int txtHeatingCooling {
                get {
                    return 2131299035;
                }
            }
            public static int txtHeatingPump {
                get {
                    return 2131299036;
                }
            }
            public static int txtHybridMode {
                get {
                    return 2131299037;
                }
            }
            public static int txtIdentityName {
                get {
                    return 2131299038;
                }
            }
            public static int txtLabel {
                get {
                    return 2131299039;
                }
            }
            public static int txtLevelDescription {
                get {
                    return 2131299040;
                }
            }
            public static int txtMessage {
                get {
                    return 2131299041;
                }
            }
            public static int txtMoveInComfort {
                get {
                    return 2131299042;
                }
            }
            public static int txtMoveInComfortSub {
                get {
                    return 2131299043;
                }
            }
            public static int txtMoveToEco {
                get {
                    return 2131299044;
                }
            }
            public static int txtMoveToEcoSub {
                get {
                    return 2131299045;
                }
            }
            public static int txtName {
                get {
                    return 2131299046;
                }
            }
            public static int txtNameScenario {
                get {
                    return 2131299047;
                }
            }
            public static int txtNetworkMask {
                get {
                    return 2131299048;
                }
            }
            public static int txtNickname {
                get {
                    return 2131299049;
                }
            }
            public static int txtNow {
                get {
                    return 2131299050;
                }
            }
            public static int txtNowSmall {
                get {
                    return 2131299051;
                }
            }
            public static int txtNumbOfDevices {
                get {
                    return 2131299052;
                }
            }
            public static int txtOffsetMax {
                get {
                    return 2131299053;
                }
            }
            public static int txtOffsetMin {
                get {
                    return 2131299054;
                }
            }
            public static int txtOffsetZero {
                get {
                    return 2131299055;
                }
            }
            public static int txtOperationName {
                get {
                    return 2131299056;
                }
            }
            public static int txtPage {
                get {
                    return 2131299057;
                }
            }
            public static int txtPeriod {
                get {
                    return 2131299058;
                }
            }
            public static int txtPlantName {
                get {
                    return 2131299059;
                }
            }
            public static int txtPostalCode {
                get {
                    return 2131299060;
                }
            }
            public static int txtPreHeatingMode {
                get {
                    return 2131299061;
                }
            }
            public static int txtPreHeatingModeDesc1 {
                get {
                    return 2131299062;
                }
            }
            public static int txtPreHeatingModeDesc2 {
                get {
                    return 2131299063;
                }
            }
            public static int txtPreHeatingModeDesc3 {
                get {
                    return 2131299064;
                }
            }
            public static int txtPreHeatingModeSubtitle {
                get {
                    return 2131299065;
                }
            }
            public static int txtPreHeatingModeTitle {
                get {
                    return 2131299066;
                }
            }
            public static int txtPreHeatingState {
                get {
                    return 2131299067;
                }
            }
            public static int txtPressureState {
                get {
                    return 2131299068;
                }
            }
            public static int txtProgress {
                get {
                    return 2131299069;
                }
            }
            public static int txtPwd {
                get {
                    return 2131299070;
                }
            }
            public static int txtReistanceState {
                get {
                    return 2131299071;
                }
            }
            public static int txtScenarioDay {
                get {
                    return 2131299072;
                }
            }
            public static int txtScenarioWeek {
                get {
                    return 2131299073;
                }
            }
            public static int txtSchedule {
                get {
                    return 2131299074;
                }
            }
            public static int txtSerialNumber {
                get {
                    return 2131299075;
                }
            }
            public static int txtSilentMode {
                get {
                    return 2131299076;
                }
            }
            public static int txtSingleCardState {
                get {
                    return 2131299077;
                }
            }
            public static int txtSmartSchedulingState {
                get {
                    return 2131299078;
                }
            }
            public static int txtSsid {
                get {
                    return 2131299079;
                }
            }
            public static int txtStackBarTitle {
                get {
                    return 2131299080;
                }
            }
            public static int txtStep {
                get {
                    return 2131299081;
                }
            }
            public static int txtStorageTemp {
                get {
                    return 2131299082;
                }
            }
            public static int txtSubTitle {
                get {
                    return 2131299083;
                }
            }
            public static int txtSubtitle {
                get {
                    return 2131299084;
                }
            }
            public static int txtSwitch {
                get {
                    return 2131299085;
                }
            }
            public static int txtTab1Subtitle {
                get {
                    return 2131299086;
                }
            }
            public static int txtTab1Title {
                get {
                    return 2131299087;
                }
            }
            public static int txtTab2Subtitle {
                get {
                    return 2131299088;
                }
            }
            public static int txtTab2Title {
                get {
                    return 2131299089;
                }
            }
            public static int txtTempAntilegionella {
                get {
                    return 2131299090;
                }
            }
            public static int txtTextTitle {
                get {
                    return 2131299091;
                }
            }
            public static int txtTextTitle2 {
                get {
                    return 2131299092;
                }
            }
            public static int txtTitle {
                get {
                    return 2131299093;
                }
            }
            public static int txtTitleSingleCardState {
                get {
                    return 2131299094;
                }
            }
            public static int txtTurnOnBsbZoneTitle {
                get {
                    return 2131299095;
                }
            }
            public static int txtUserDisplayName {
                get {
                    return 2131299096;
                }
            }
            public static int txtUsr {
                get {
                    return 2131299097;
                }
            }
            public static int txtValue {
                get {
                    return 2131299098;
                }
            }
            public static int txtVirtualTempSubtitle {
                get {
                    return 2131299099;
                }
            }
            public static int txtVirtualTempTitle {
                get {
                    return 2131299100;
                }
            }
            public static int txtVmcBoostMode {
                get {
                    return 2131299101;
                }
            }
            public static int txtVmcCov {
                get {
                    return 2131299102;
                }
            }
            public static int txtVmcHumidity {
                get {
                    return 2131299103;
                }
            }
            public static int txtVmcImmediateBoostMode {
                get {
                    return 2131299104;
                }
            }
            public static int txtVmcState {
                get {
                    return 2131299105;
                }
            }
            public static int txtWaterTemp {
                get {
                    return 2131299106;
                }
            }
            public static int txtWifiPassword {
                get {
                    return 2131299107;
                }
            }
            public static int txtZoneName {
                get {
                    return 2131299108;
                }
            }
            public static int txt_ErrorTime {
                get {
                    return 2131299109;
                }
            }
            public static int txt_Info {
                get {
                    return 2131299110;
                }
            }
            public static int txt_ItemTitle {
                get {
                    return 2131299111;
                }
            }
            public static int txt_Subtitle {
                get {
                    return 2131299112;
                }
            }
            public static int txt_active_program {
                get {
                    return 2131299113;
                }
            }
            public static int txt_active_program_until {
                get {
                    return 2131299114;
                }
            }
            public static int txt_body {
                get {
                    return 2131299115;
                }
            }
            public static int txt_boiler_electricity {
                get {
                    return 2131299116;
                }
            }
            public static int txt_central_cooling_title {
                get {
                    return 2131299117;
                }
            }
            public static int txt_central_heating_title {
                get {
                    return 2131299118;
                }
            }
            public static int txt_central_title {
                get {
                    return 2131299119;
                }
            }
            public static int txt_cooling {
                get {
                    return 2131299120;
                }
            }
            public static int txt_cooling_small {
                get {
                    return 2131299121;
                }
            }
            public static int txt_derogatime_delete {
                get {
                    return 2131299122;
                }
            }
            public static int txt_derogatime_message {
                get {
                    return 2131299123;
                }
            }
            public static int txt_discover {
                get {
                    return 2131299124;
                }
            }
            public static int txt_donut_title {
                get {
                    return 2131299125;
                }
            }
            public static int txt_email {
                get {
                    return 2131299126;
                }
            }
            public static int txt_error_description {
                get {
                    return 2131299127;
                }
            }
            public static int txt_fractional_part {
                get {
                    return 2131299128;
                }
            }
            public static int txt_fractional_part_small {
                get {
                    return 2131299129;
                }
            }
            public static int txt_grad_symbol {
                get {
                    return 2131299130;
                }
            }
            public static int txt_grad_symbol_small {
                get {
                    return 2131299131;
                }
            }
            public static int txt_heating {
                get {
                    return 2131299132;
                }
            }
            public static int txt_heating_small {
                get {
                    return 2131299133;
                }
            }
            public static int txt_high_level {
                get {
                    return 2131299134;
                }
            }
            public static int txt_holiday_until {
                get {
                    return 2131299135;
                }
            }
            public static int txt_integer_part {
                get {
                    return 2131299136;
                }
            }
            public static int txt_integer_part_small {
                get {
                    return 2131299137;
                }
            }
            public static int txt_item_name {
                get {
                    return 2131299138;
                }
            }
            public static int txt_item_subtitle {
                get {
                    return 2131299139;
                }
            }
            public static int txt_low_Level {
                get {
                    return 2131299140;
                }
            }
            public static int txt_medium_Level {
                get {
                    return 2131299141;
                }
            }
            public static int txt_message {
                get {
                    return 2131299142;
                }
            }
            public static int txt_no_assistance_title {
                get {
                    return 2131299143;
                }
            }
            public static int txt_no_assistance_title_description {
                get {
                    return 2131299144;
                }
            }
            public static int txt_nousers {
                get {
                    return 2131299145;
                }
            }
            public static int txt_outside_temperature {
                get {
                    return 2131299146;
                }
            }
            public static int txt_outside_temperature_caption {
                get {
                    return 2131299147;
                }
            }
            public static int txt_phone {
                get {
                    return 2131299148;
                }
            }
            public static int txt_selected_plant {
                get {
                    return 2131299149;
                }
            }
            public static int txt_subtitle {
                get {
                    return 2131299150;
                }
            }
            public static int txt_title {
                get {
                    return 2131299151;
                }
            }
            public static int txt_total {
                get {
                    return 2131299152;
                }
            }
            public static int txt_turn_on_plant_title {
                get {
                    return 2131299153;
                }
            }
            public static int txt_value {
                get {
                    return 2131299154;
                }
            }
            public static int txt_wait_message {
                get {
                    return 2131299155;
                }
            }
            public static int txvSsid {
                get {
                    return 2131299156;
                }
            }
            public static int v_Value {
                get {
                    return 2131299157;
                }
            }
            public static int v_prompt {
                get {
                    return 2131299158;
                }
            }
            public static int v_row_main {
                get {
                    return 2131299159;
                }
            }
            public static int v_unit {
                get {
                    return 2131299160;
                }
            }
            public static int val {
                get {
                    return 2131299161;
                }
            }
            public static int versionLabel {
                get {
                    return 2131299162;
                }
            }
            public static int vertical_views {
                get {
                    return 2131299163;
                }
            }
            public static int viewPager {
                get {
                    return 2131299164;
                }
            }
            public static int view_image_flame_fan {
                get {
                    return 2131299165;
                }
            }
            public static int view_image_flame_fan_center {
                get {
                    return 2131299166;
                }
            }
            public static int view_image_flame_fan_small {
                get {
                    return 2131299167;
                }
            }
            public static int vmc_RecyclerView {
                get {
                    return 2131299168;
                }
            }
            public static int vmc_air_humidity_icon {
                get {
                    return 2131299169;
                }
            }
            public static int vmc_air_humidity_text {
                get {
                    return 2131299170;
                }
            }
            public static int vmc_air_in {
                get {
                    return 2131299171;
                }
            }
            public static int vmc_air_nose_icon {
                get {
                    return 2131299172;
                }
            }
            public static int vmc_air_nose_text {
                get {
                    return 2131299173;
                }
            }
            public static int vmc_air_out {
                get {
                    return 2131299174;
                }
            }
            public static int vmc_buttons_layout {
                get {
                    return 2131299175;
                }
            }
            public static int vmc_ejected_air_temp {
                get {
                    return 2131299176;
                }
            }
            public static int vmc_external_air_temp {
                get {
                    return 2131299177;
                }
            }
            public static int vmc_filtered_air_in {
                get {
                    return 2131299178;
                }
            }
            public static int vmc_filtered_air_out {
                get {
                    return 2131299179;
                }
            }
            public static int vmc_indicatorContainer {
                get {
                    return 2131299180;
                }
            }
            public static int vmc_skeleton {
                get {
                    return 2131299181;
                }
            }
            public static int vmc_skeleton_container {
                get {
                    return 2131299182;
                }
            }
            public static int webView {
                get {
                    return 2131299183;
                }
            }
            public static int webViewHowTo {
                get {
                    return 2131299184;
                }
            }
            public static int wednesday {
                get {
                    return 2131299185;
                }
            }
            public static int wednesdayDataKeysContainer {
                get {
                    return 2131299186;
                }
            }
            public static int wednesdayTimebarView {
                get {
                    return 2131299187;
                }
            }
            public static int wifiErrorMsg {
                get {
                    return 2131299188;
                }
            }
            public static int wifiErrorNote1 {
                get {
                    return 2131299189;
                }
            }
            public static int wifiListView {
                get {
                    return 2131299190;
                }
            }
            public static int wifiProgressBar {
                get {
                    return 2131299191;
                }
            }
            public static int wificfgLandingPageName {
                get {
                    return 2131299192;
                }
            }
            public static int wizStepProgressTxt {
                get {
                    return 2131299193;
                }
            }
            public static int zone1TextView {
                get {
                    return 2131299194;
                }
            }
            public static int zone2TextView {
                get {
                    return 2131299195;
                }
            }
            public static int zone3TextView {
                get {
                    return 2131299196;
                }
            }
            public static int zone4TextView {
                get {
                    return 2131299197;
                }
            }
            public static int zone5TextView {
                get {
                    return 2131299198;
                }
            }
            public static int zone6TextView {
                get {
                    return 2131299199;
                }
            }
            public static int zoneAutoManuToolbar {
                get {
                    return 2131299200;
                }
            }
            public static int zoneModeTimeprogBtn {
                get {
                    return 2131299201;
                }
            }
            public static int zoneModeTurningBtn {
                get {
                    return 2131299202;
                }
            }
            public static int zoneName {
                get {
                    return 2131299203;
                }
            }
            public static int zoneProgStateMessage {
                get {
                    return 2131299204;
                }
            }
            public static int zoneStateImage {
                get {
                    return 2131299205;
                }
            }
            public static int zone_button_1 {
                get {
                    return 2131299206;
                }
            }
            public static int zone_button_2 {
                get {
                    return 2131299207;
                }
            }
            public static int zone_button_3 {
                get {
                    return 2131299208;
                }
            }
            public static int zone_button_4 {
                get {
                    return 2131299209;
                }
            }
            public static int zone_button_5 {
                get {
                    return 2131299210;
                }
            }
            public static int zone_button_6 {
                get {
                    return 2131299211;
                }
            }
            public static int zone_is_off {
                get {
                    return 2131299212;
                }
            }
            public static int zone_is_on {
                get {
                    return 2131299213;
                }
            }
            public static int zone_separator_1 {
                get {
                    return 2131299214;
                }
            }
            public static int zone_separator_2 {
                get {
                    return 2131299215;
                }
            }
            public static int zone_separator_3 {
                get {
                    return 2131299216;
                }
            }
            public static int zone_separator_4 {
                get {
                    return 2131299217;
                }
            }
            public static int zone_separator_5 {
                get {
                    return 2131299218;
                }
            }
            public static int btnNeverShowAgain {
                get {
                    return 2131299219;
                }
            }
            public static int txtAlertContent {
                get {
                    return 2131299220;
                }
            }
            public static int txtAlertHeader {
                get {
                    return 2131299221;
                }
            }
        }

        public partial class Animation {
            public static int anim_rotation {
                get {
                    return 2130771968;
                }
            }
            public static int anim_sync {
                get {
                    return 2130771969;
                }
            }
            public static int animation_rotate_360 {
                get {
                    return 2130771970;
                }
            }
            public static int deroga {
                get {
                    return 2130771971;
                }
            }
            public static int larition_in {
                get {
                    return 2130771972;
                }
            }
            public static int larition_out {
                get {
                    return 2130771973;
                }
            }
            public static int slide_in_left {
                get {
                    return 2130771974;
                }
            }
            public static int slide_in_right {
                get {
                    return 2130771975;
                }
            }
            public static int slide_out_left {
                get {
                    return 2130771976;
                }
            }
            public static int slide_out_right {
                get {
                    return 2130771977;
                }
            }
        }

        public partial class Color {
            public static int bluegrey {
                get {
                    return 2131116032;
                }
            }
            public static int red {
                get {
                    return 2131116033;
                }
            }
            public static int background {
                get {
                    return 2131120128;
                }
            }
            public static int Blu {
                get {
                    return 2131099648;
                }
            }
            public static int CoolingOrange {
                get {
                    return 2131099649;
                }
            }
            public static int CoolingOrange_Reduced {
                get {
                    return 2131099650;
                }
            }
            public static int Gray_UI {
                get {
                    return 2131099651;
                }
            }
            public static int HeatingRed {
                get {
                    return 2131099652;
                }
            }
            public static int HeatingRed_Reduced {
                get {
                    return 2131099653;
                }
            }
            public static int Red {
                get {
                    return 2131099654;
                }
            }
            public static int Slider_BallMost_Cold {
                get {
                    return 2131099655;
                }
            }
            public static int Slider_BallMost_Cold_Cooling {
                get {
                    return 2131099656;
                }
            }
            public static int Slider_BallMost_Hot {
                get {
                    return 2131099657;
                }
            }
            public static int Slider_BallMost_Warm {
                get {
                    return 2131099658;
                }
            }
            public static int Slider_BallMost_Warm_Cooling {
                get {
                    return 2131099659;
                }
            }
            public static int WaterTint {
                get {
                    return 2131099660;
                }
            }
            public static int WaterTint_Reduced {
                get {
                    return 2131099661;
                }
            }
            public static int White {
                get {
                    return 2131099662;
                }
            }
            public static int ZoneDefault {
                get {
                    return 2131099663;
                }
            }
            public static int blan_alpha_20 {
                get {
                    return 2131099664;
                }
            }
            public static int blue {
                get {
                    return 2131099665;
                }
            }
            public static int blue_dark_2 {
                get {
                    return 2131099666;
                }
            }
            public static int bsb_cooling_color {
                get {
                    return 2131099667;
                }
            }
            public static int bsb_cooling_color_reduced {
                get {
                    return 2131099668;
                }
            }
            public static int bsb_dhw_flow_offset_temp_calc_reduced {
                get {
                    return 2131099669;
                }
            }
            public static int bsb_flow_offset_temp_calc {
                get {
                    return 2131099670;
                }
            }
            public static int chart_generated {
                get {
                    return 2131099671;
                }
            }
            public static int chart_spent_out_electricity {
                get {
                    return 2131099672;
                }
            }
            public static int chart_spent_out_gas {
                get {
                    return 2131099673;
                }
            }
            public static int colorAccent {
                get {
                    return 2131099674;
                }
            }
            public static int colorBodyBackground {
                get {
                    return 2131099675;
                }
            }
            public static int colorLearning {
                get {
                    return 2131099676;
                }
            }
            public static int colorLightBackground {
                get {
                    return 2131099677;
                }
            }
            public static int colorMediumLearning {
                get {
                    return 2131099678;
                }
            }
            public static int colorPrimary {
                get {
                    return 2131099679;
                }
            }
            public static int colorPrimary2 {
                get {
                    return 2131099680;
                }
            }
            public static int colorPrimaryDark {
                get {
                    return 2131099681;
                }
            }
            public static int colorReduced {
                get {
                    return 2131099682;
                }
            }
            public static int comfort_segment {
                get {
                    return 2131099683;
                }
            }
            public static int conditioned_text {
                get {
                    return 2131099684;
                }
            }
            public static int cooling_color_gradient_1 {
                get {
                    return 2131099685;
                }
            }
            public static int cooling_color_gradient_2 {
                get {
                    return 2131099686;
                }
            }
            public static int cyan {
                get {
                    return 2131099687;
                }
            }
            public static int dark_text {
                get {
                    return 2131099688;
                }
            }
            public static int darkgray_weblike {
                get {
                    return 2131099689;
                }
            }
            public static int deep_orange {
                get {
                    return 2131099690;
                }
            }
            public static int economy_segment {
                get {
                    return 2131099691;
                }
            }
            public static int error_text {
                get {
                    return 2131099692;
                }
            }
            public static int geofence_high {
                get {
                    return 2131099693;
                }
            }
            public static int geofence_midLevel {
                get {
                    return 2131099694;
                }
            }
            public static int geofencing_green {
                get {
                    return 2131099695;
                }
            }
            public static int heating_color_gradient_1 {
                get {
                    return 2131099696;
                }
            }
            public static int heating_color_gradient_2 {
                get {
                    return 2131099697;
                }
            }
            public static int highlightExtraS2 {
                get {
                    return 2131099698;
                }
            }
            public static int knob_end_disabled {
                get {
                    return 2131099699;
                }
            }
            public static int knob_start_disabled {
                get {
                    return 2131099700;
                }
            }
            public static int knob_unit_label {
                get {
                    return 2131099701;
                }
            }
            public static int light_blue {
                get {
                    return 2131099702;
                }
            }
            public static int normalExtraS2 {
                get {
                    return 2131099703;
                }
            }
            public static int orange {
                get {
                    return 2131099704;
                }
            }
            public static int orange_yellow {
                get {
                    return 2131099705;
                }
            }
            public static int prog_time_slot_touched {
                get {
                    return 2131099706;
                }
            }
            public static int progress_bar_comfort {
                get {
                    return 2131099707;
                }
            }
            public static int progress_bar_cooling {
                get {
                    return 2131099708;
                }
            }
            public static int progress_bar_heating {
                get {
                    return 2131099709;
                }
            }
            public static int progress_bar_off {
                get {
                    return 2131099710;
                }
            }
            public static int progress_bar_reduced {
                get {
                    return 2131099711;
                }
            }
            public static int progress_bar_reduced_cooling {
                get {
                    return 2131099712;
                }
            }
            public static int rc_chart_axis_text_color {
                get {
                    return 2131099713;
                }
            }
            public static int rc_chart_ch2_line {
                get {
                    return 2131099714;
                }
            }
            public static int rc_chart_legend_text_color {
                get {
                    return 2131099715;
                }
            }
            public static int rc_gas_trend_dhw {
                get {
                    return 2131099716;
                }
            }
            public static int rc_gas_trend_gas_appl_ch {
                get {
                    return 2131099717;
                }
            }
            public static int rc_gas_trend_temperature {
                get {
                    return 2131099718;
                }
            }
            public static int rc_stacked_column_ch_1 {
                get {
                    return 2131099719;
                }
            }
            public static int rc_stacked_column_ch_2 {
                get {
                    return 2131099720;
                }
            }
            public static int seekbarActiveCircleCooling {
                get {
                    return 2131099721;
                }
            }
            public static int seekbarActiveCircleHeating {
                get {
                    return 2131099722;
                }
            }
            public static int seekbarActiveCircleHotHorizonalHeating {
                get {
                    return 2131099723;
                }
            }
            public static int seekbarMainCooling {
                get {
                    return 2131099724;
                }
            }
            public static int seekbarMainHeating {
                get {
                    return 2131099725;
                }
            }
            public static int seekbarMainHotHorizonalHeating {
                get {
                    return 2131099726;
                }
            }
            public static int syvono_dark_blue {
                get {
                    return 2131099727;
                }
            }
            public static int syvono_error_red {
                get {
                    return 2131099728;
                }
            }
            public static int syvono_grey {
                get {
                    return 2131099729;
                }
            }
            public static int syvono_light_gray {
                get {
                    return 2131099730;
                }
            }
            public static int temp_selected_text {
                get {
                    return 2131099731;
                }
            }
            public static int textColorTitlePrimary {
                get {
                    return 2131099732;
                }
            }
            public static int transparent {
                get {
                    return 2131099733;
                }
            }
            public static int white {
                get {
                    return 2131099734;
                }
            }
            public static int white20 {
                get {
                    return 2131099735;
                }
            }
        }

        public partial class Drawable {
            public static int charts_progress_bullet_disabled {
                get {
                    return 2131247106;
                }
            }
            public static int charts_progress_bullet_enabled {
                get {
                    return 2131247107;
                }
            }
            public static int xagM_mipmap_icon_small {
                get {
                    return 2131251200;
                }
            }
            public static int FlameOff {
                get {
                    return 2131230720;
                }
            }
            public static int FlameOn {
                get {
                    return 2131230721;
                }
            }
            public static int MainIcon16 {
                get {
                    return 2131230722;
                }
            }
            public static int Placeholder {
                get {
                    return 2131230723;
                }
            }
            public static int PressureHighGauge {
                get {
                    return 2131230724;
                }
            }
            public static int PressureMaxGauge {
                get {
                    return 2131230725;
                }
            }
            public static int PressureMedGauge {
                get {
                    return 2131230726;
                }
            }
            public static int PressureMinGauge {
                get {
                    return 2131230727;
                }
            }
            public static int PumpOff {
                get {
                    return 2131230728;
                }
            }
            public static int PumpOn {
                get {
                    return 2131230729;
                }
            }
            public static int TinyGreen {
                get {
                    return 2131230730;
                }
            }
            public static int TinyHomeGreen {
                get {
                    return 2131230731;
                }
            }
            public static int TinyHomeWhite {
                get {
                    return 2131230732;
                }
            }
            public static int TinyIconQuarterPhaseBlue {
                get {
                    return 2131230733;
                }
            }
            public static int TinyIconQuarterPhaseDisabled {
                get {
                    return 2131230734;
                }
            }
            public static int TinyIconQuarterPhaseEmpty {
                get {
                    return 2131230735;
                }
            }
            public static int TinyIconQuarterPhaseFullWhite {
                get {
                    return 2131230736;
                }
            }
            public static int TinyIconQuarterPhaseGray {
                get {
                    return 2131230737;
                }
            }
            public static int TinyIconQuarterPhaseGreen {
                get {
                    return 2131230738;
                }
            }
            public static int TinyIconQuarterPhaseOrange {
                get {
                    return 2131230739;
                }
            }
            public static int TinyIconQuarterPhaseRed {
                get {
                    return 2131230740;
                }
            }
            public static int TinyIconQuarterPhaseYellow {
                get {
                    return 2131230741;
                }
            }
            public static int TinyWhite {
                get {
                    return 2131230742;
                }
            }
            public static int VmcStateAuto {
                get {
                    return 2131230743;
                }
            }
            public static int VmcStateMax {
                get {
                    return 2131230744;
                }
            }
            public static int VmcStateMin {
                get {
                    return 2131230745;
                }
            }
            public static int VmcStateOff {
                get {
                    return 2131230746;
                }
            }
            public static int WeekProgramBarLabelCopyState {
                get {
                    return 2131230747;
                }
            }
            public static int WeekProgramBarLabelSelectedState {
                get {
                    return 2131230748;
                }
            }
            public static int WeekProgramBarLabelState {
                get {
                    return 2131230749;
                }
            }
            public static int actionbar_refresh {
                get {
                    return 2131230750;
                }
            }
            public static int actionbar_refresh_errors {
                get {
                    return 2131230751;
                }
            }
            public static int actionbar_refresh_ok {
                get {
                    return 2131230752;
                }
            }
            public static int actionbar_refresh_warning {
                get {
                    return 2131230753;
                }
            }
            public static int activation_1_no_virtual {
                get {
                    return 2131230754;
                }
            }
            public static int activation_2_virtual {
                get {
                    return 2131230755;
                }
            }
            public static int activation_3_boost {
                get {
                    return 2131230756;
                }
            }
            public static int activation_4_dual_temp {
                get {
                    return 2131230757;
                }
            }
            public static int activation_5_flow_offset {
                get {
                    return 2131230758;
                }
            }
            public static int activation_5_monotemperature {
                get {
                    return 2131230759;
                }
            }
            public static int activation_5_offset_from_cl {
                get {
                    return 2131230760;
                }
            }
            public static int activation_6_tpvalves {
                get {
                    return 2131230761;
                }
            }
            public static int activation_7_end {
                get {
                    return 2131230762;
                }
            }
            public static int background_button_confirm {
                get {
                    return 2131230763;
                }
            }
            public static int button_close {
                get {
                    return 2131230764;
                }
            }
            public static int circled_cross {
                get {
                    return 2131230765;
                }
            }
            public static int control_tooltip {
                get {
                    return 2131230766;
                }
            }
            public static int cross_circle {
                get {
                    return 2131230767;
                }
            }
            public static int donut_generated {
                get {
                    return 2131230768;
                }
            }
            public static int donut_spent_out_electricity {
                get {
                    return 2131230769;
                }
            }
            public static int donut_spent_out_gas {
                get {
                    return 2131230770;
                }
            }
            public static int down_one {
                get {
                    return 2131230771;
                }
            }
            public static int down_two {
                get {
                    return 2131230772;
                }
            }
            public static int eco {
                get {
                    return 2131230773;
                }
            }
            public static int eco_gray {
                get {
                    return 2131230774;
                }
            }
            public static int economy_anticapinto {
                get {
                    return 2131230775;
                }
            }
            public static int economy_flues {
                get {
                    return 2131230776;
                }
            }
            public static int economy_free_energy {
                get {
                    return 2131230777;
                }
            }
            public static int fault {
                get {
                    return 2131230778;
                }
            }
            public static int fireplace_20 {
                get {
                    return 2131230779;
                }
            }
            public static int fireplace_active_20 {
                get {
                    return 2131230780;
                }
            }
            public static int flame__1_ {
                get {
                    return 2131230781;
                }
            }
            public static int fujitsu_heating {
                get {
                    return 2131230782;
                }
            }
            public static int geofence_right_temp_read {
                get {
                    return 2131230783;
                }
            }
            public static int heating_comfort {
                get {
                    return 2131230784;
                }
            }
            public static int heating_hp {
                get {
                    return 2131230785;
                }
            }
            public static int heating_linguo {
                get {
                    return 2131230786;
                }
            }
            public static int heating_regime {
                get {
                    return 2131230787;
                }
            }
            public static int home_auto_option_selector {
                get {
                    return 2131230788;
                }
            }
            public static int home_comfort_selector {
                get {
                    return 2131230789;
                }
            }
            public static int home_comfort_selector_down {
                get {
                    return 2131230790;
                }
            }
            public static int home_cooling_button {
                get {
                    return 2131230791;
                }
            }
            public static int home_cooling_button_off {
                get {
                    return 2131230792;
                }
            }
            public static int home_fan {
                get {
                    return 2131230793;
                }
            }
            public static int home_fan_cooling {
                get {
                    return 2131230794;
                }
            }
            public static int home_flame {
                get {
                    return 2131230795;
                }
            }
            public static int home_heating_button {
                get {
                    return 2131230796;
                }
            }
            public static int home_heating_button_off {
                get {
                    return 2131230797;
                }
            }
            public static int home_manual_option_selector {
                get {
                    return 2131230798;
                }
            }
            public static int home_reduced_option_selector {
                get {
                    return 2131230799;
                }
            }
            public static int home_reduced_option_selector_down {
                get {
                    return 2131230800;
                }
            }
            public static int homepage {
                get {
                    return 2131230801;
                }
            }
            public static int ic_181_learning_1 {
                get {
                    return 2131230802;
                }
            }
            public static int ic_anim_fan {
                get {
                    return 2131230803;
                }
            }
            public static int ic_deroga_cooling {
                get {
                    return 2131230804;
                }
            }
            public static int ic_fan_icon {
                get {
                    return 2131230805;
                }
            }
            public static int ic_flame {
                get {
                    return 2131230806;
                }
            }
            public static int ic_flame_icon {
                get {
                    return 2131230807;
                }
            }
            public static int ic_freeze {
                get {
                    return 2131230808;
                }
            }
            public static int ic_freeze_disabled {
                get {
                    return 2131230809;
                }
            }
            public static int ic_history_advanced_heating {
                get {
                    return 2131230810;
                }
            }
            public static int ic_history_advanced_sanitary {
                get {
                    return 2131230811;
                }
            }
            public static int ic_history_backup {
                get {
                    return 2131230812;
                }
            }
            public static int ic_history_backup_auto_restored {
                get {
                    return 2131230813;
                }
            }
            public static int ic_history_backup_restored {
                get {
                    return 2131230814;
                }
            }
            public static int ic_history_cooling {
                get {
                    return 2131230815;
                }
            }
            public static int ic_history_day {
                get {
                    return 2131230816;
                }
            }
            public static int ic_history_day_night_plan {
                get {
                    return 2131230817;
                }
            }
            public static int ic_history_eco {
                get {
                    return 2131230818;
                }
            }
            public static int ic_history_functionality {
                get {
                    return 2131230819;
                }
            }
            public static int ic_history_heating_program {
                get {
                    return 2131230820;
                }
            }
            public static int ic_history_night {
                get {
                    return 2131230821;
                }
            }
            public static int ic_history_replanning {
                get {
                    return 2131230822;
                }
            }
            public static int ic_history_start_time {
                get {
                    return 2131230823;
                }
            }
            public static int ic_history_temperature_changed {
                get {
                    return 2131230824;
                }
            }
            public static int ic_history_temperature_setpoint {
                get {
                    return 2131230825;
                }
            }
            public static int ic_history_workmode {
                get {
                    return 2131230826;
                }
            }
            public static int ic_hot {
                get {
                    return 2131230827;
                }
            }
            public static int ic_manual {
                get {
                    return 2131230828;
                }
            }
            public static int ic_manual_active {
                get {
                    return 2131230829;
                }
            }
            public static int ic_manual_on {
                get {
                    return 2131230830;
                }
            }
            public static int ic_menu_idpt {
                get {
                    return 2131230831;
                }
            }
            public static int ic_menu_lorvefen {
                get {
                    return 2131230832;
                }
            }
            public static int ic_menu_melsavik {
                get {
                    return 2131230833;
                }
            }
            public static int ic_menu_pelvonix {
                get {
                    return 2131230834;
                }
            }
            public static int ic_menu_rentavia {
                get {
                    return 2131230835;
                }
            }
            public static int ic_menu_seltafen {
                get {
                    return 2131230836;
                }
            }
            public static int ic_pierone {
                get {
                    return 2131230837;
                }
            }
            public static int ic_program_all {
                get {
                    return 2131230838;
                }
            }
            public static int ic_program_all_disabled {
                get {
                    return 2131230839;
                }
            }
            public static int ic_program_empty {
                get {
                    return 2131230840;
                }
            }
            public static int ic_program_error {
                get {
                    return 2131230841;
                }
            }
            public static int ic_program_nothing {
                get {
                    return 2131230842;
                }
            }
            public static int ic_program_nothing_delta {
                get {
                    return 2131230843;
                }
            }
            public static int ic_program_on {
                get {
                    return 2131230844;
                }
            }
            public static int ic_program_one {
                get {
                    return 2131230845;
                }
            }
            public static int ic_snow {
                get {
                    return 2131230846;
                }
            }
            public static int ic_summary_program_active {
                get {
                    return 2131230847;
                }
            }
            public static int ic_temp_level {
                get {
                    return 2131230848;
                }
            }
            public static int ic_temp_level_disabled {
                get {
                    return 2131230849;
                }
            }
            public static int ic_weather_2170_cloudy {
                get {
                    return 2131230850;
                }
            }
            public static int ic_weather_2530_very_cloudy {
                get {
                    return 2131230851;
                }
            }
            public static int ic_weather_380_sunny {
                get {
                    return 2131230852;
                }
            }
            public static int ic_weather_670_partly_sunny {
                get {
                    return 2131230853;
                }
            }
            public static int ic_weather_730_partly_sunny_rain {
                get {
                    return 2131230854;
                }
            }
            public static int ic_weather_760_sunni_cloud {
                get {
                    return 2131230855;
                }
            }
            public static int ic_weather_810_rainy {
                get {
                    return 2131230856;
                }
            }
            public static int ic_weather_890_partly_cloudy {
                get {
                    return 2131230857;
                }
            }
            public static int ico_error {
                get {
                    return 2131230858;
                }
            }
            public static int icon_43 {
                get {
                    return 2131230859;
                }
            }
            public static int icon_44 {
                get {
                    return 2131230860;
                }
            }
            public static int icon_45 {
                get {
                    return 2131230861;
                }
            }
            public static int icon_46 {
                get {
                    return 2131230862;
                }
            }
            public static int icon_47 {
                get {
                    return 2131230863;
                }
            }
            public static int icon_48 {
                get {
                    return 2131230864;
                }
            }
            public static int icon_49 {
                get {
                    return 2131230865;
                }
            }
            public static int icon_50 {
                get {
                    return 2131230866;
                }
            }
            public static int icon_51 {
                get {
                    return 2131230867;
                }
            }
            public static int icon_52 {
                get {
                    return 2131230868;
                }
            }
            public static int icon_53 {
                get {
                    return 2131230869;
                }
            }
            public static int icon_wifi_high {
                get {
                    return 2131230870;
                }
            }
            public static int icon_wifi_low {
                get {
                    return 2131230871;
                }
            }
            public static int icon_wifi_medium {
                get {
                    return 2131230872;
                }
            }
            public static int img_optimum_start {
                get {
                    return 2131230873;
                }
            }
            public static int impostazioni_circle1 {
                get {
                    return 2131230874;
                }
            }
            public static int indicator_selector {
                get {
                    return 2131230875;
                }
            }
            public static int info3 {
                get {
                    return 2131230876;
                }
            }
            public static int install_1_bsb {
                get {
                    return 2131230877;
                }
            }
            public static int install_1_non_bsb {
                get {
                    return 2131230878;
                }
            }
            public static int install_2_no_hptp {
                get {
                    return 2131230879;
                }
            }
            public static int install_3_hptp {
                get {
                    return 2131230880;
                }
            }
            public static int knob_image_onoff {
                get {
                    return 2131230881;
                }
            }
            public static int knob_image_selected {
                get {
                    return 2131230882;
                }
            }
            public static int knob_image_textbox {
                get {
                    return 2131230883;
                }
            }
            public static int logo_calvidex_44_padded_background {
                get {
                    return 2131230884;
                }
            }
            public static int off {
                get {
                    return 2131230885;
                }
            }
            public static int on {
                get {
                    return 2131230886;
                }
            }
            public static int prog_manual {
                get {
                    return 2131230887;
                }
            }
            public static int prog_thumb_up_man {
                get {
                    return 2131230888;
                }
            }
            public static int prog_zone_active {
                get {
                    return 2131230889;
                }
            }
            public static int prog_zone_inactive {
                get {
                    return 2131230890;
                }
            }
            public static int programming_comfort {
                get {
                    return 2131230891;
                }
            }
            public static int programming_comfort_2 {
                get {
                    return 2131230892;
                }
            }
            public static int programming_custom {
                get {
                    return 2131230893;
                }
            }
            public static int programming_start {
                get {
                    return 2131230894;
                }
            }
            public static int ra_mtmp_plumber {
                get {
                    return 2131230895;
                }
            }
            public static int riscaldamento_circle {
                get {
                    return 2131230896;
                }
            }
            public static int riscaldamento_lines_center {
                get {
                    return 2131230897;
                }
            }
            public static int temp {
                get {
                    return 2131230898;
                }
            }
            public static int temperature_left_selected {
                get {
                    return 2131230899;
                }
            }
            public static int temperature_left_unselected {
                get {
                    return 2131230900;
                }
            }
            public static int temperature_right_selected {
                get {
                    return 2131230901;
                }
            }
            public static int toggle_btn_automatic_coolmode_deroga {
                get {
                    return 2131230902;
                }
            }
            public static int toggle_btn_automatic_coolmode_prog {
                get {
                    return 2131230903;
                }
            }
            public static int toggle_btn_automatic_heatmode_deroga {
                get {
                    return 2131230904;
                }
            }
            public static int toggle_btn_automatic_heatmode_prog {
                get {
                    return 2131230905;
                }
            }
            public static int toggle_btn_automatism_on_cool {
                get {
                    return 2131230906;
                }
            }
            public static int toggle_btn_automatism_on_heat {
                get {
                    return 2131230907;
                }
            }
            public static int toggle_btn_manual_coolmode {
                get {
                    return 2131230908;
                }
            }
            public static int toggle_btn_manual_heatmode {
                get {
                    return 2131230909;
                }
            }
            public static int up_one {
                get {
                    return 2131230910;
                }
            }
            public static int up_two {
                get {
                    return 2131230911;
                }
            }
            public static int user_greem_progress_handler_100 {
                get {
                    return 2131230912;
                }
            }
            public static int ventilation {
                get {
                    return 2131230913;
                }
            }
            public static int warning {
                get {
                    return 2131230914;
                }
            }
            public static int warning_black {
                get {
                    return 2131230915;
                }
            }
            public static int water {
                get {
                    return 2131230916;
                }
            }
        }

        public partial class Font {
            public static int lato_light {
                get {
                    return 2131361792;
                }
            }
            public static int lato_regular {
                get {
                    return 2131361793;
                }
            }
            public static int lato_bold {
                get {
                    return 2131361794;
                }
            }
        }

        public partial class Menu {
            public static int charts_mode_menu {
                get {
                    return 2131574882;
                }
            }
            public static int actionbar {
                get {
                    return 2131558400;
                }
            }
            public static int toolbar_preview {
                get {
                    return 2131558401;
                }
            }
        }

        public partial class Mipmap {
            public static int aremote_zero {
                get {
                    return 2131623936;
                }
            }
            public static int aremote_zero_pluma {
                get {
                    return 2131623937;
                }
            }
        }

        public partial class Style {
            public static int BottomSheetDialog {
                get {
                    return 2131951616;
                }
            }
            public static int CustomPopup {
                get {
                    return 2131951617;
                }
            }
            public static int MyAlertDialogTheme {
                get {
                    return 2131951618;
                }
            }
            public static int ScenarioDialogStyle {
                get {
                    return 2131951619;
                }
            }
            public static int ScenariosDialog {
                get {
                    return 2131951620;
                }
            }
            public static int myStyle {
                get {
                    return 2131951621;
                }
            }
        }
    }
}
#pragma warning restore 1591
