/*
 * Shows a bottom-sheet message for a failed device operation and lets the user either dismiss it
 * or queue resync operations for what failed. NewIstance copies the operation's id, target zone,
 * optional tag, optional program id and the resync flag into the arguments bundle. OnViewCreated
 * reads them back and builds the text through _ErrorMessage, which picks one of three message
 * templates and asks _OperationLocalizableText for the operation's label. Both buttons report to
 * this fragment's OnClick, which works on the injected operation queue rather than on the bundle:
 * it may enqueue resync operations, then clears the queue's failed list and dismisses the sheet.
 * The bundle is the only route from NewIstance to OnViewCreated, so any value the view needs must
 * be written there.
 */
using System;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using Android.OS;
using Android.Views;
using Android.Widget;
using UtilsLite;
using UtilsLite.Droid;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Bottom sheet shown after device operations fail; it names the failed operation and can
    /// re-enqueue resync operations for the failed ones.
    /// </summary>
    public class OperationErrorDialogFragment :
        Google.Android.Material.BottomSheet.BottomSheetDialogFragment,
        global::Android.Views.View.IOnClickListener
    {
        /// <summary>
        /// Bundle keys shared by NewIstance and OnViewCreated; renaming one side alone makes the
        /// lookup fall back to its default.
        /// </summary>
        private static class ArgumentKeys
        {
            /// <summary>
            /// Each key's string equals its property name, and each property returns a constant
            /// literal, so the same key is produced on every read by writer and reader alike.
            /// </summary>
            public static string OperationId => "OperationId";
            public static string IsResyncable => "IsResyncable";
            public static string ZoneTarget => "ZoneTarget";
            public static string ProgId => "ProgId";
            /// <summary>
            /// Unlike the other keys, OperationTag and ProgId are written only for some operations,
            /// so their readers must supply a default.
            /// </summary>
            public static string OperationTag => "OperationTag";
        }

        /// <summary>
        /// The queue is not part of the arguments bundle; OnClick reaches it through the _ member,
        /// and it is the only shared object this fragment changes.
        /// </summary>
        public readonly Injectable<IAsyncOperationQueue> OperationQueue = new Injectable<IAsyncOperationQueue>();

        /// <summary>
        /// Only inflates the layout; all content is filled in OnViewCreated, once the arguments are
        /// read.
        /// </summary>
        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment machinery places the returned view
            // itself; the container only supplies layout parameters.
            return inflater.Inflate(Resource.Layout.fragment_operation_dialog, container, false);
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            // The base call runs before any lookups so the bottom-sheet setup is complete before
            // the view is filled.
            base.OnViewCreated(view, savedInstanceState);
            // OperationId has no default, so a bundle built outside NewIstance yields id 0, and
            // _OperationLocalizableText throws if 0 has no case.
            var operationId = (eOperationId)Arguments.GetInt(ArgumentKeys.OperationId);
            // Zero means no target zone; _ErrorMessage then skips the zone-specific message.
            var zoneTarget = Arguments.GetInt(ArgumentKeys.ZoneTarget, 0);
            // Null is the signal that the operation is not a time-program operation, so the
            // default must stay null rather than empty.
            var progId = Arguments.GetString(ArgumentKeys.ProgId, null);
            // Empty is the default so the tag switch for SimpleDhw always receives a string; with
            // no tag stored, SimpleDhw renders as "+++  +++" through that switch's default case.
            var tag = Arguments.GetString(ArgumentKeys.OperationTag, string.Empty);

            // The single text view carries the whole message: template, operation label and, when
            // present, the program id or zone number.
            var txtOperationName = view.FindViewById<TextView>(Resource.Id.txtOperationName);
            // _ErrorMessage can throw for an id with no label case, which stops this method before
            // the buttons get their listeners.
            txtOperationName.Text = _ErrorMessage(operationId, zoneTarget, progId, tag);

            // The cancel button needs no separate handler: OnClick treats any view other than
            // btnResync as cancel.
            view.FindViewById<Button>(Resource.Id.btnCancel).SetOnClickListener(this);
            // Resync gets a listener even when hidden below, so visibility alone decides whether
            // it can be pressed.
            var btnResync = view.FindViewById<Button>(Resource.Id.btnResync);
            btnResync.SetOnClickListener(this);

            // Operations that cannot be resynced only offer cancel.
            btnResync.VisibleOrGone(Arguments.GetBoolean(ArgumentKeys.IsResyncable));
        }

        /// <summary>
        /// Precedence is program id, then zone, then the generic text; a time-program operation
        /// that also targets zone 2 shows the program message, not the zone one.
        /// </summary>
        private string _ErrorMessage(eOperationId operationId, int zoneTarget, string progId, string tag)
        {
            // A present program id wins even when a zone is also set; only an absent key reads as
            // null here, and Android's GetString also returns the default for a stored null.
            if (progId != null)
            {
                // Two values go to FormatMe: the operation label and the program id string; for
                // example, a ChangeTimeProg8 failure stored with ProgId "3" passes the
                // time-program-8 label and "3" to the scheduled-operation template.
                return Resources.GetString(Resource.String.error_scheduled_operation).FormatMe(_OperationLocalizableText(operationId, tag), progId);
            }
            // Only positive zone numbers count as a target.
            if (zoneTarget > 0)
            {
                // With no program id and zoneTarget 2, the zone template receives the label and 2;
                // a negative zone falls through to the generic text just like zero.
                return Resources.GetString(Resource.String.error_zone_target_operation).FormatMe(_OperationLocalizableText(operationId, tag), zoneTarget);
            }
            // The generic template receives only the operation label, with no zone or program
            // detail.
            return Resources.GetString(Resource.String.error_default_operation).FormatMe(_OperationLocalizableText(operationId, tag));
        }

        /// <summary>
        /// Builds the arguments bundle so the fragment can be recreated by the framework without
        /// holding the operation object itself.
        /// </summary>
        public static OperationErrorDialogFragment NewIstance(AsyncOperationBase operationFailed, bool isResyncable)
        {
            // Every value goes into the bundle as a primitive or string, so the dialog can be
            // rebuilt after the operation object is gone.
            var bundle = new Bundle();
            // The enum is stored as its int value and cast back in OnViewCreated, so the two sides
            // agree as long as the enum values keep their numbers.
            bundle.PutInt(ArgumentKeys.OperationId, (int)operationFailed.Id);
            // A missing target zone is stored as the default value, which OnViewCreated reads as
            // "no zone".
            bundle.PutInt(ArgumentKeys.ZoneTarget, operationFailed.TargetZone.ValueOrDefault());
            // The tag is only written for taggable operations; otherwise OnViewCreated reads an
            // empty string.
            if (operationFailed is ITaggableOperation taggable)
            {
                // Android's GetString with a default also returns that default when a null value
                // is stored, so a null tag reads back as an empty string.
                bundle.PutString(ArgumentKeys.OperationTag, taggable.Tag);
            }
            // Separate checks rather than else-if: an operation that is both taggable and a
            // time-program operation stores both its tag and its program id.
            if (operationFailed is ITimeProgOperation timeProg)
            {
                // Presence of ProgId is what selects the scheduled-operation message, so it is
                // only stored for time-program operations.
                bundle.PutString(ArgumentKeys.ProgId, timeProg.ProgId.ToString());
            }
            // Whether resync is offered comes from the caller, not from the operation's type;
            // OnClick still resyncs only operations that implement IResyncableOperation.
            bundle.PutBoolean(ArgumentKeys.IsResyncable, isResyncable);
            // Setting Arguments before the fragment is shown is what makes the bundle available to
            // OnViewCreated.
            return new OperationErrorDialogFragment { Arguments = bundle };
        }

        /// <summary>
        /// Both buttons end here: resync re-enqueues first, then both paths clear the failed list
        /// and close.
        /// </summary>
        void global::Android.Views.View.IOnClickListener.OnClick(global::Android.Views.View view)
        {
            // Only the resync button is matched by id; every other click goes straight to the
            // clear-and-dismiss steps below.
            if (view.Id == Resource.Id.btnResync)
            {
                // Each failed operation that supports resync gets a fresh operation enqueued;
                // others are dropped by the clear below.
                OperationQueue._.FailedTrackableOperations().Each(x =>
                {
                    (x as IResyncableOperation)?.CreateResyncOperation().Do(operation => OperationQueue._.Enqueue(operation));
                });
            }
            // Must run after the resync loop, because the loop reads the failed list this call
            // empties.
            OperationQueue._.ClearFailedTrackableOperations();
            // Closing comes last, after the queue has been updated, so the sheet disappears only
            // once the failed list is handled.
            this.Dismiss();
        }

        /// <summary>
        /// Maps each operation id to its user-facing name; an id with no case throws
        /// ArgumentOutOfRangeException, so every new id needs a case here. This build's operations
        /// (Set…, Reload…, Synchronize…) join the case of the same meaning; those whose meaning has
        /// no text (SetPilot, SetPreHeatingEnabled, SetSlpMax/MinTemperature, ReloadVmcSynopticData,
        /// RaldetraSetFireplace) have none.
        /// </summary>
        private string _OperationLocalizableText(eOperationId id, string tag)
        {
            // The switch is the single mapping from id to label; several ids often share one
            // resource, as the grouped cases below show.
            switch (id)
            {
                // Each case returns directly, so there is no fall-through between groups, only
                // shared labels within a stacked group.
                case eOperationId.CalibrateHeatingFlow:
                    return Resources.GetString(Resource.String.operation_calibrate_heating_flow);
                case eOperationId.ChangeAdvancedData:
                    return Resources.GetString(Resource.String.operation_change_advanced_data);
                case eOperationId.ChangePower:
                    return Resources.GetString(Resource.String.operation_change_power);
                case eOperationId.ChangeTimeProg8:
                    return Resources.GetString(Resource.String.operation_change_time_prog_8);
                case eOperationId.ChangeTimeProg40:
                    return Resources.GetString(Resource.String.operation_change_time_prog_40);
                case eOperationId.ChangeTimeZone:
                    return Resources.GetString(Resource.String.operation_change_time_zone);
                case eOperationId.ChangeZoneBoost:
                    return Resources.GetString(Resource.String.operation_change_zone_boost);
                // Both zone time-program operations share one label.
                case eOperationId.ChangeZoneTimeProg:
                // SetTimeProg and SetBsbTimeProg join the same stacked group, so all four ids
                // display the zone time-program label.
                case eOperationId.ChangeZoneTimeProgMode:
                case eOperationId.SetTimeProg:
                case eOperationId.SetBsbTimeProg:
                    return Resources.GetString(Resource.String.operation_change_zone_time_prog);
                case eOperationId.EnableDisableZone:
                    return Resources.GetString(Resource.String.operation_enable_disable_zone);
                case eOperationId.FrostProtectionOff:
                    return Resources.GetString(Resource.String.operation_frost_protection_off);
                case eOperationId.FrostProtectionOn:
                    return Resources.GetString(Resource.String.operation_frost_protection_on);
                case eOperationId.GenerateDebugLog:
                    return Resources.GetString(Resource.String.operation_generate_debug_log);
                case eOperationId.HistogramData:
                    return Resources.GetString(Resource.String.operation_histogram_data);
                case eOperationId.OutdoorTemperatureSlope:
                    return Resources.GetString(Resource.String.operation_outdoor_temperature_slope);
                case eOperationId.OutdoorTemperatureSwitchPoint:
                    return Resources.GetString(Resource.String.operation_outdoor_temperature_switch_point);
                case eOperationId.SetupTimeProg8:
                    return Resources.GetString(Resource.String.operation_setup_time_prog_8);
                // The read-back of the device's data after a change.
                case eOperationId.SynchronizeData:
                case eOperationId.FetchDeviceData:
                case eOperationId.ReloadHomeData:
                // RelHomeData stands next to ReloadHomeData in this group; both show the
                // fetch-device-data label, which is also what the SimpleDhw tag GetHomeData shows.
                case eOperationId.RelHomeData:
                case eOperationId.SynchronizeBsbPlantData:
                case eOperationId.SynchronizeBsbZoneData:
                case eOperationId.SynchronizeBsbHolidays:
                    return Resources.GetString(Resource.String.operation_fetch_device_data);
                case eOperationId.FetchElectricalPowerData:
                    return Resources.GetString(Resource.String.operation_fetch_electrical_power_data);
                case eOperationId.SetupTimeProg40:
                    return Resources.GetString(Resource.String.operation_setup_time_prog_40);
                case eOperationId.ChangeComfortTemperature:
                    return Resources.GetString(Resource.String.operation_change_comfort_temperature);
                case eOperationId.ChangeReducedTemperature:
                    return Resources.GetString(Resource.String.operation_change_reduced_temperature);
                case eOperationId.ChangeHeatingFlowTemperature:
                    return Resources.GetString(Resource.String.operation_change_heating_flow_temperature);
                case eOperationId.ChangePlantMode:
                // Season and on/off settings are shown as plant-mode changes, so a failed
                // SetSummer reads the same as a failed ChangePlantMode.
                case eOperationId.SetWinter:
                case eOperationId.SetSummer:
                case eOperationId.SetHeatingOnly:
                case eOperationId.SetCooling:
                case eOperationId.TurnOff:
                    return Resources.GetString(Resource.String.operation_change_plant_mode);
                case eOperationId.ChangeZoneMode:
                // Generic and Bsb zone-mode settings all share the zone-mode label, whatever mode
                // was requested.
                case eOperationId.SetZoneAutoMode:
                case eOperationId.SetZoneManualMode:
                case eOperationId.SetZoneOffMode:
                case eOperationId.SetBsbZoneMode_Off:
                case eOperationId.SetBsbZoneMode_On:
                case eOperationId.SetBsbZoneMode_Reduced:
                case eOperationId.SetBsbZoneMode_Holiday:
                    return Resources.GetString(Resource.String.operation_change_zone_mode);
                case eOperationId.ChangeZoneComfortTemperature:
                // Several kinds of zone temperature setting are reported with the zone comfort
                // label, including the virtual-zone and cooling variants.
                case eOperationId.SetChTemperature:
                case eOperationId.SetVirtualZoneTemp:
                case eOperationId.SetDistCoolingChTemperature:
                case eOperationId.SetZoneTemperatures:
                case eOperationId.SetBsbComfortTemp:
                    return Resources.GetString(Resource.String.operation_change_zone_comfort_temperature);
                case eOperationId.ChangeZoneReducedTemperature:
                case eOperationId.SetBsbReducedTempValue:
                    return Resources.GetString(Resource.String.operation_change_zone_reduced_temperature);
                case eOperationId.ChangeZoneName:
                    return Resources.GetString(Resource.String.operation_change_zone_name);
                case eOperationId.ChangeZoneDesiredTemperature:
                    return Resources.GetString(Resource.String.operation_change_zone_desired_temperature);
                case eOperationId.ChangeHolidayMode:
                // Setting, resetting and removing holidays all show one holiday-mode label.
                case eOperationId.SetHoliday:
                case eOperationId.ResetHoliday:
                case eOperationId.SetBsbHoliday:
                case eOperationId.RemoveBsbHoliday:
                    return Resources.GetString(Resource.String.operation_change_holiday_mode);
                case eOperationId.ChangeDhwMode:
                // The Slp modes are grouped here as DHW mode changes, alongside the Bsb on and off
                // values.
                case eOperationId.SetDhwModeBoost:
                case eOperationId.SetDhwModeComfort:
                case eOperationId.SetDhwModeEconomy:
                case eOperationId.SetBsbDhwOnValue:
                case eOperationId.SetBsbDhwOffValue:
                case eOperationId.SetSlpComfortMode:
                case eOperationId.SetSlpGreenMode:
                case eOperationId.SetSlpFastMode:
                case eOperationId.SetSlpIMemoryMode:
                case eOperationId.SetSlpHcHpMode:
                case eOperationId.SetSlpManual:
                case eOperationId.SetSlpProgram:
                case eOperationId.SetSlpProgramReduced:
                    return Resources.GetString(Resource.String.operation_change_dhw_mode);
                case eOperationId.ChangeDhwComfortTemperature:
                // Single and plural DHW temperature settings, and the Slp one, share the DHW
                // comfort label.
                case eOperationId.SetDhwTemperature:
                case eOperationId.SetDhwTemperatures:
                case eOperationId.SetSlpDhwTemperature:
                    return Resources.GetString(Resource.String.operation_change_dhw_comfort_temperature);
                case eOperationId.ChangeDhwReducedTemperature:
                    return Resources.GetString(Resource.String.operation_change_dhw_reduced_temperature);
                case eOperationId.ChangeHeatingMode:
                    return Resources.GetString(Resource.String.operation_change_heating_mode);
                case eOperationId.ChangeCoolingMode:
                    return Resources.GetString(Resource.String.operation_change_cooling_mode);
                case eOperationId.ChangeThermoregulation:
                    return Resources.GetString(Resource.String.operation_change_thermoregulation);
                case eOperationId.FetchPlantData:
                    return Resources.GetString(Resource.String.operation_fetch_plant_data);
                case eOperationId.FetchConsumptions:
                    return Resources.GetString(Resource.String.operation_fetch_consumptions);
                case eOperationId.FetchEnergyAccount:
                    return Resources.GetString(Resource.String.operation_fetch_energy_account);
                // This id covers many operations, so the label is chosen by the tag string the
                // operation carries.
                case eOperationId.SimpleDhw:
                    // String cases compare ordinally and with case, so a tag differing only in
                    // letter case lands in the default branch.
                    switch (tag)
                    {
                        // Each tag below maps to a fixed resource; several tags may share one, as
                        // the stacked cases show.
                        case "SaveTankChargeMode": return Resources.GetString(Resource.String.operation_save_tank_charge_mode);
                        // The Slp variants share labels with their plain counterparts.
                        case "SlpSaveBoost":
                        case "SaveBoost": return Resources.GetString(Resource.String.operation_save_boost);
                        case "SaveAntilegionellaFreq": return Resources.GetString(Resource.String.operation_save_antilegionella_freq);
                        case "SlpSaveAntilegionella":
                        case "SaveAntilegionellaOnOff": return Resources.GetString(Resource.String.operation_save_antilegionella_on_off);
                        case "SaveAntilegionellaTemp": return Resources.GetString(Resource.String.operation_save_antilegionella_temp);
                        case "SaveAutomaticThermoregulation": return Resources.GetString(Resource.String.operation_save_automatic_thermoregulation);
                        case "SaveHybridMode": return Resources.GetString(Resource.String.operation_save_hybrid_mode);
                        case "SaveQuiet": return Resources.GetString(Resource.String.operation_save_quiet);
                        case "SlpTogglePreHeating": return Resources.GetString(Resource.String.operation_slp_toggle_pre_heating);
                        case "ReloadDhw": return Resources.GetString(Resource.String.operation_reload_dhw);
                        case "FetchReportsData": return Resources.GetString(Resource.String.operation_fetch_reports_data);
                        // This tag deliberately reuses the same label as the FetchDeviceData id
                        // group above.
                        case "GetHomeData": return Resources.GetString(Resource.String.operation_fetch_device_data);

                        // The four Raldetra menu loads are not told apart in the message; each
                        // shows the one menu-loading label.
                        case "LoadRaldetraSystemInfoMenuItems":
                        case "LoadRaldetraBoilerDiagnosticMenuItems":
                        case "LoadRaldetraBoilerSettings":
                        case "LoadRaldetraThermostatInfo":
                            return Resources.GetString(Resource.String.operation_load_raldetra_menu);

                        // VMC tags under SimpleDhw have their own labels, separate from the
                        // Ventilation operation ids further down.
                        case "SaveVmcBoost": return Resources.GetString(Resource.String.operation_save_vmc_boost);
                        case "SaveVmcCov": return Resources.GetString(Resource.String.operation_save_vmc_cov);
                        // Humidity reuses the COV label.
                        case "SaveVmcHumidity":return Resources.GetString(Resource.String.operation_save_vmc_cov);
                        // The immediate-boost tag has its own label, unlike humidity, which shares
                        // the COV one.
                        case "SaveVmcImmediateBoost": return Resources.GetString(Resource.String.operation_save_vmc_immediate_boost);
                        // Unknown tags still render, wrapped in markers, instead of throwing like
                        // unknown ids.
                        default: return "+++ " + tag + " +++";
                    }
                // Back at the outer switch: ids from here on again select labels by id alone,
                // ignoring the tag.
                case eOperationId.ClearFaults:
                    return Resources.GetString(Resource.String.operation_clear_faults);
                case eOperationId.Deroga:
                // Deroga and SetDeroga share one label; UpdateDerogaState below has its own.
                case eOperationId.SetDeroga:
                    return Resources.GetString(Resource.String.operation_deroga);
                // Menu item ids each map to a label of their own.
                case eOperationId.MenuItem01:
                    return Resources.GetString(Resource.String.operation_menu_item_01);
                case eOperationId.MenuItem02:
                    return Resources.GetString(Resource.String.operation_menu_item_02);
                case eOperationId.SwitchDeviceInput:
                // Switching one input and updating all inputs both read as loading device inputs.
                case eOperationId.UpdateDeviceInputs:
                    return Resources.GetString(Resource.String.operation_load_device_inputs);
                case eOperationId.UpdateTimeProgMenuData:
                // Slp, Bsb and reload variants of time-program data all share the time-program
                // menu label.
                case eOperationId.SlpUpdateTimeProgMenuData:
                case eOperationId.ReloadTimeProgAsyncOperation:
                case eOperationId.ReloadTimeProgTempAsyncOperation:
                case eOperationId.ReloadBsbTimeProgTemperature:
                case eOperationId.SynchronizeTimeProg:
                    return Resources.GetString(Resource.String.operation_update_time_prog_menu_data);
                // A standalone id mapping to its own label.
                case eOperationId.LoadEleParams:
                    return Resources.GetString(Resource.String.operation_load_ele_params);
                case eOperationId.SimpleDhwUpdateDhwMode:
                // The same DHW reload label is reached by these ids and by the SimpleDhw tag
                // "ReloadDhw".
                case eOperationId.ReloadDhw:
                case eOperationId.ReloadDhwData:
                case eOperationId.LOAD_SLP_DHW_ITEMS:
                    return Resources.GetString(Resource.String.operation_reload_dhw);
                // The Slp cost update shares the label of the plain one.
                case eOperationId.CostsUpdateRuntimeData:
                case eOperationId.SlpCostsUpdateRuntimeData:
                    return Resources.GetString(Resource.String.operation_costs_update_runtime_data);
                case eOperationId.MenuItem05:
                    return Resources.GetString(Resource.String.operation_menu_item_05);
                case eOperationId.SwitchZone:
                    return Resources.GetString(Resource.String.operation_switch_zone);
                // This case uses a resource outside the operation_ group, so its text is shared
                // with wherever program_save appears elsewhere.
                case eOperationId.SaveProg:
                    return Resources.GetString(Resource.String.program_save);
                case eOperationId.SaveVentilationCov:
                    return Resources.GetString(Resource.String.operation_save_ventilation_cov);
                case eOperationId.SaveVentilationBoost:
                    return Resources.GetString(Resource.String.operation_save_ventilation_boost);
                case eOperationId.FetchVentilationChart:
                    return Resources.GetString(Resource.String.operation_fetch_ventilation_chart);
                case eOperationId.SaveVentilationSpeeds:
                    return Resources.GetString(Resource.String.operation_save_ventilation_speeds);
                case eOperationId.SaveVentilationImmediateBoost:
                    return Resources.GetString(Resource.String.operation_save_ventilation_immediate_boost);
                case eOperationId.SaveVentilationImmediateHumiditySensor:
                    return Resources.GetString(Resource.String.operation_save_ventilation_humidity);
                // Likewise value_save is a general resource reused as this operation's label.
                case eOperationId.SaveTemp:
                    return Resources.GetString(Resource.String.value_save);
                case eOperationId.FetchStats:
                    return Resources.GetString(Resource.String.operation_fetch_stats);
                case eOperationId.UpdateDerogaState:
                    return Resources.GetString(Resource.String.operation_update_deroga);
                // Feature fetching has its own label, separate from the device-data group.
                case eOperationId.FetchDeviceFeatures:
                    return Resources.GetString(Resource.String.operation_fetch_device_features);
                default:
                    // The exception carries the unmatched id as its actual value; raised during
                    // OnViewCreated, it ends the view setup instead of showing a blank label.
                    throw new ArgumentOutOfRangeException(nameof(id), id, null);
            }
        }

    }
}
