/*
 * Backs a boiler settings screen whose editable values are observable properties, each tied to a
 * gateway menu item. _FillPropertyMap picks which menu items to expose from the current plant's
 * features, and the inherited m_map, m_infoMap and m_reverseMap link properties, menu item ids and
 * the last known MenuItemInfoDTO for each. Loading runs as a tagged queued operation started from
 * _DoEnsureLoaded. Save becomes usable once IsLoaded is true; it sends every mapped value through
 * MenuItemProxy and, on success, writes the new values back into the infos and persists quiet-mode
 * items locally. Load and save both replace the shared m_cancellationTokenSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrineNex.Common.Communications.Models;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Infrastructure;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

#pragma warning disable 1591

namespace BrineNex.Mobile.Presentation.Heating.RaldetraDiagnostics
{
    /// <summary>
    /// Derives from RaldetraDiagnosticsViewModelBase, which supplies the maps, Format, _AddToMap,
    /// _LoadMenuItemsTask and the IsLoaded, IsLoading and State properties used here.
    /// </summary>
    public class RaldetraBoilerSettingsViewModel : RaldetraDiagnosticsViewModelBase
    {
        /// <summary>
        /// True while the proxy Set call in _Save is in flight; the finally block clears it even
        /// when the save fails or is cancelled.
        /// </summary>
        public ObservableProperty<bool> IsSaving { get; protected set; }

        public ObservablePropertyEx<bool> AntilegionellaOnOff { get; protected set; }

        public ObservablePropertyEx<decimal> AntilegionellaTemp { get; protected set; }

        public ObservablePropertyEx<string> AntilegionellaTempFormatted { get; protected set; }

        public ObservableProperty<IMenuItemMeta> AntilegionellaTempMeta { get; protected set; }

        public ObservablePropertyEx<decimal> AntilegionellaFreq { get; protected set; }

        public ObservablePropertyEx<string> AntilegionellaFreqFormatted { get; protected set; }

        public ObservableProperty<IMenuItemMeta> AntilegionellaFreqMeta { get; protected set; }

        public ObservablePropertyEx<decimal> MaxChAdjustable { get; protected set; }

        public ObservablePropertyEx<string> MaxChAdjustableFormatted { get; protected set; }

        public ObservablePropertyEx<IMenuItemMeta> MaxChAdjustableMeta { get; protected set; }

        public ObservablePropertyEx<decimal> DhwSetTemp { get; protected set; }

        public ObservablePropertyEx<string> DhwSetTempFormatted { get; protected set; }

        public ObservablePropertyEx<IMenuItemMeta> DhwSetTempMeta { get; protected set; }

        /// <summary>
        /// Holds an eDhwMode value as an int; the constructor starts it at
        /// EnumHelper&lt;eDhwMode&gt;.Invalid, which the Changed handler treats as having no mode.
        /// </summary>
        public ObservablePropertyEx<int> DhwMode { get; protected set; }

        public ObservablePropertyEx<IMenuItemMeta> DhwModeMeta { get; protected set; }

        public ObservablePropertyEx<int> HybridSystemTankChargeMode { get; set; }

        public ObservablePropertyEx<IMenuItemMeta> HybridSystemTankChargeModeMeta { get; set; }

        public ObservablePropertyEx<int> HybridSystemHybridMode { get; set; }

        public ObservablePropertyEx<IMenuItemMeta> HybridSystemHybridModeMeta { get; set; }

        public ObservablePropertyEx<bool> QuietMode { get; set; }

        public ObservablePropertyEx<bool> HeatingPumpBoostDhw { get; private set; }

        /// <summary>
        /// Computed rather than loaded: true exactly when DhwMode equals eDhwMode.Green, and never
        /// mapped to a menu item.
        /// </summary>
        public ObservablePropertyEx<bool> GreenMode { get; private set; }

        public IMvvmCommand Save { get; protected set; }

        /// <summary>
        /// Choices offered for DhwMode, taken from DhwModeMeta's options minus Green, TimeBased and
        /// Disabled.
        /// </summary>
        public ObservableProperty<IEnumerable<KeyValuePair<int, String>>> DhwModeOptions { get; private set; }

        /// <summary>
        /// Local database, read for plant features when choosing menu items and written with
        /// quiet-mode infos after a save.
        /// </summary>
        public readonly Injectable<IDatabase> Database = new Injectable<IDatabase>();

        public readonly Injectable<ICoreObjMapper> CoreObjMapper = new Injectable<ICoreObjMapper>();

        /// <summary>
        /// Initializes a new instance of the RaldetraBoilerSettingsViewModel class.
        /// </summary>
        public RaldetraBoilerSettingsViewModel()
        {
            // Save depends on IsLoaded so its enabled state is re-evaluated when loading finishes.
            this.Command(x => x.Save).DependsOn(x => x.IsLoaded).Enabled(x => x.IsLoaded).Execute(_Save);

            // Each formatted string is recomputed when either its value or its meta changes, so a
            // meta that arrives late still reformats a value that is already loaded.
            this.Compute(x => x.AntilegionellaTempFormatted).DependsOn(x => x.AntilegionellaTemp).DependsOn(x => x.AntilegionellaTempMeta).Apply(_AntilegionellaTempFormatted);
            this.Compute(x => x.AntilegionellaFreqFormatted).DependsOn(x => x.AntilegionellaFreq).DependsOn(x => x.AntilegionellaFreqMeta).Apply(_AntilegionellaFreqFormatted);
            this.Compute(x => x.DhwSetTempFormatted).DependsOn(x => x.DhwSetTemp).DependsOn(x => x.DhwSetTempMeta).Apply(_DhwSetTempFormatted);
            this.Compute(x => x.MaxChAdjustableFormatted).DependsOn(x => x.MaxChAdjustable).DependsOn(x => x.MaxChAdjustableMeta).Apply(_MaxChAdjustableFormatted);

            this.Compute(x => x.GreenMode).DependsOn(x => x.DhwMode).Apply(x => x.DhwMode.Value == (int)eDhwMode.Green);
            this.Compute(x => x.DhwModeOptions).DependsOn(x => x.DhwModeMeta).Apply(_DhwModeOptionsWithoutGreen);

            // Assigned before the Changed handler below is attached.
            DhwMode.Value = (int) EnumHelper<eDhwMode>.Invalid;
            GreenMode.Label.Value = string.Empty;

            DhwMode.Changed += (sender, evArgs) =>
            {
                // The mode picker is hidden for Green and Invalid; Green is filtered out of
                // DhwModeOptions, so it could not appear as a choice.
                DhwMode.IsVisible.Value = DhwMode != (int)eDhwMode.Green && DhwMode != (int) EnumHelper<eDhwMode>.Invalid;
                GreenMode.IsVisible.Value = _GreenModeIsVisible(this);

                eMenuItemDTO dhwSetTempPersisterKey;
                MenuItemInfoDTO info;
                // Switching to AlwaysActive drops any unsaved DhwSetTemp edit: when DhwSetTemp is
                // mapped to a menu item with a known info, it is reset to that info's last loaded
                // or saved value.
                if (DhwMode.Value == (int) eDhwMode.AlwaysActive && m_reverseMap.TryGetValue(DhwSetTemp, out dhwSetTempPersisterKey) && m_infoMap.TryGetValue(dhwSetTempPersisterKey, out info))
                    DhwSetTemp.Value = info.Value;
            };
        }

        /// <summary>
        /// Modes left out of DhwModeOptions.
        /// </summary>
        private static IEnumerable<eDhwMode> _EcludedDwhMode()
        {
            yield return eDhwMode.Green;
            yield return eDhwMode.TimeBased;
            yield return eDhwMode.Disabled;
        }

        /// <summary>
        /// Example: options keyed Green, TimeBased and AlwaysActive leave only the AlwaysActive
        /// entry. Returns null when DhwModeMeta or its Options are null, and materialises the
        /// filtered pairs with ToArray.
        /// </summary>
        private static IEnumerable<KeyValuePair<int, String>> _DhwModeOptionsWithoutGreen(RaldetraBoilerSettingsViewModel arg)
        {
            var excluded = Enumerable.ToHashSet(_EcludedDwhMode().Select(x => (int)x));
            return arg.DhwModeMeta?.Value.Options?.Where(x => !excluded.Contains(x.Key)).ToArray();
        }

        private static bool _GreenModeIsVisible(RaldetraBoilerSettingsViewModel arg)
        {
            // Requires the gateway to list Green among its DHW options and the current mode to be
            // something other than Invalid.
            return arg.DhwModeMeta.Value.Options != null && (arg.DhwModeMeta.Value.Options.ContainsKey((int)eDhwMode.Green) && arg.DhwMode != (int)EnumHelper<eDhwMode>.Invalid);
        }

        private string _MaxChAdjustableFormatted(RaldetraBoilerSettingsViewModel arg)
        {
            return _GetFormattedValue(arg.MaxChAdjustable, arg.MaxChAdjustableMeta);
        }

        private string _DhwSetTempFormatted(RaldetraBoilerSettingsViewModel arg)
        {
            return _GetFormattedValue(arg.DhwSetTemp, arg.DhwSetTempMeta);
        }

        private string _AntilegionellaFreqFormatted(RaldetraBoilerSettingsViewModel arg)
        {
            return _GetFormattedValue(arg.AntilegionellaFreq, arg.AntilegionellaFreqMeta);
        }

        private string _AntilegionellaTempFormatted(RaldetraBoilerSettingsViewModel arg)
        {
            return _GetFormattedValue(arg.AntilegionellaTemp, arg.AntilegionellaTempMeta);
        }

        private string _GetFormattedValue(ObservableProperty<decimal> observable, ObservableProperty<IMenuItemMeta> observableMeta)
        {
            // Only the meta property object is checked, not its Value; Format then receives the
            // observable and its current value.
            if (observableMeta == null)
                return String.Empty;
            return Format(observable, observable.Value);
        }

        private async void _Save(object[] obj)
        {
            // Replaces the token source shared with _DoEnsureLoaded; the proxy call below observes
            // this new token.
            m_cancellationTokenSource = new CancellationTokenSource();
            // Taken once so the auth token and gateway id stay the same for the whole save.
            var appState = AppState.@_.TakeSnapshot();

            // Collects every mapped property that has a loaded info, changed or not, each paired
            // with its new value and the info's old value.
            var changedMenuItems = new Dictionary<eMenuItemDTO, ChangeValueDTO<decimal>>();
            foreach (var kvp in m_map)
            {
                var observable = kvp.Value;
                var currValueType = kvp.Value?.Value?.GetType();

                MenuItemInfoDTO info;
                if (m_infoMap.TryGetValue(kvp.Key, out info))
                {
                    if (info.IsEnum)
                    {
                        // Boolean toggles become 1 or 0 before the lookup; for example, QuietMode
                        // true becomes 1 and is matched against the option keyed 1.
                        var observableValue = currValueType == typeof(bool)
                            ? Convert.ToInt32(Convert.ToBoolean(kvp.Value.Value) ? 1 : 0)
                            : kvp.Value.Value;
                        // If no option key equals the value, FirstOrDefault yields a default pair
                        // and that pair's default key is sent.
                        var value = info.Options.FirstOrDefault(x => x.Key.Equals(observableValue)).Key;
                        changedMenuItems.Add(kvp.Key, new ChangeValueDTO<decimal>().WithNewValue(Convert.ToDecimal(value)).WithOldValue(info.Value));
                    }
                    else
                    {
                        // Numeric items send the observable's value converted to decimal.
                        changedMenuItems.Add(kvp.Key, new ChangeValueDTO<decimal>().WithNewValue(Convert.ToDecimal(observable.Value)).WithOldValue(info.Value));
                    }
                }
            }

            try
            {
                IsSaving.Value = true;
                // All collected items go out in a single request under the snapshot's auth token
                // and gateway.
                var result = await MenuItemProxy.@_.Set(appState.AuthToken, appState.CurrentGatewayId, changedMenuItems, m_cancellationTokenSource.Token);
                if (!result.Success)
                {
                    // On a failed result the infos are left untouched, so the next save still
                    // sends the earlier values as old values; the finally block still clears
                    // IsSaving.
                    UserMessage.Show(TextProvider.@_.ServerError);
                    return;
                }
                // Cached infos are updated only after the gateway accepts the change, keeping
                // m_infoMap in step with what was sent.
                foreach (var kvp in m_map)
                {
                    var observable = kvp.Value;

                    MenuItemInfoDTO info;
                    if (m_infoMap.TryGetValue(kvp.Key, out info))
                    {
                        if (info.IsEnum)
                        {
                            if (observable.Value is bool)
                            {
                                // Booleans are stored as 1 or 0, matching the encoding sent in the
                                // request.
                                var nativeValue = Convert.ToBoolean(observable.Value) ? 1 : 0;
                                info.Value = nativeValue;
                            }
                            else
                            {
                                var nativeValue = (int)observable.Value;
                                info.Value = nativeValue;
                            }
                        }
                        else
                        {
                            info.Value = Convert.ToDecimal(observable.Value);
                        }
                        // Called for every mapped item with an info; the override below decides
                        // which ones reach the database.
                        _DoPersist(info);
                    }
                }
            }
            catch (TaskCanceledException)
            {
            }
            catch (InternetUnreachableException)
            {
                // A cancelled request is ignored silently; a missing connection only shows a
                // message and leaves State unchanged.
                UserMessage.Show(TextProvider.@_.InternetUnreachableError);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
                // Any other failure is passed to ExceptionManager and marks the whole view as in
                // error.
                State.Value = eState.Error;
                UserMessage.Show(TextProvider.@_.UnexpectedErrorOccurred);
            }
            finally
            {
                IsSaving.Value = false;
            }
        }

        protected override void _DoPersist(MenuItemInfoDTO info)
        {
            // Only the three quiet-mode ids are written to the local database; every other item is
            // updated only in memory.
            if (info.Id == eMenuItemDTO.QuietModeForHPSystems || info.Id == eMenuItemDTO.QuietMode || info.Id == eMenuItemDTO.QuietModeEvo2)
            {
                var plant = Database.@_.Plants.Get(AppState.@_.CurrentGatewayId);

                // Mapped into a fresh MenuItemInfo, then stamped with the current gateway, the
                // plant's measurement system and the system culture before AddOrUpdate.
                var menuItemInfo = CoreObjMapper.@_.Map(info, new MenuItemInfo());
                menuItemInfo.GatewayId = AppState.@_.CurrentGatewayId;
                menuItemInfo.MeasurementSystem = plant.MeasurementSystem;
                menuItemInfo.Culture = AppEnvironment.@_.SystemCultureName;

                Database.@_.MenuItemInfos.AddOrUpdate(menuItemInfo);
            }
        }

        protected override void _FillPropertyMap()
        {
            var currPlant = Database.@_.PlantFeatures.Get(AppState.@_.CurrentGatewayId);
            // Hybrid is checked first, so a plant flagged as both hybrid and HP gets the hybrid
            // items; each id passes through ToEvo2 with the plant's IsEvo2 flag.
            if (currPlant.IsHybridSystem)
            {
                var isEvo2 = currPlant.IsEvo2;
                _AddToMap(DhwMode, eMenuItemDTO.DhwProgEnable.ToEvo2(isEvo2));
                _AddToMap(DhwSetTemp, eMenuItemDTO.DhwTempSet.ToEvo2(isEvo2));
                _AddToMap(HybridSystemTankChargeMode, eMenuItemDTO.TankChargeMode.ToEvo2(isEvo2));
                _AddToMap(HybridSystemHybridMode, eMenuItemDTO.HybridMode.ToEvo2(isEvo2));
                _AddToMap(QuietMode, eMenuItemDTO.QuietMode.ToEvo2(isEvo2));
                _AddToMap(AntilegionellaOnOff, eMenuItemDTO.AntilegionellaEnableOnOff.ToEvo2(isEvo2));
                _AddToMap(AntilegionellaTemp, eMenuItemDTO.AntilegionellaSetTemp.ToEvo2(isEvo2));
                _AddToMap(AntilegionellaFreq, eMenuItemDTO.AntilegionellaSetDay.ToEvo2(isEvo2));
            }
            else if (currPlant.IsHpSystem)
            {
                // HP plants also expose HeatingPumpBoostDhw and use HP-specific quiet-mode and
                // antilegionella ids, but map no tank charge mode, hybrid mode or MaxChAdjustable.
                _AddToMap(DhwMode, eMenuItemDTO.DhwProgEnable);
                _AddToMap(DhwSetTemp, eMenuItemDTO.DhwTempSet);
                _AddToMap(HeatingPumpBoostDhw, eMenuItemDTO.HeatingPumpBoostDhw);
                _AddToMap(QuietMode, eMenuItemDTO.QuietModeForHPSystems);
                _AddToMap(AntilegionellaOnOff, eMenuItemDTO.AntilegionellaEnableOnOffHP);
                _AddToMap(AntilegionellaFreq, eMenuItemDTO.AntilegionellaSetDayHP);
                _AddToMap(AntilegionellaTemp, eMenuItemDTO.AntilegionellaSetTempHP);
            }
            else
            {
                // Only this branch maps MaxChAdjustable, and here DhwMode is mapped only when
                // IsDhwProgSupported.ValueOrDefault() is true.
                _AddToMap(AntilegionellaOnOff, eMenuItemDTO.AntilegionellaEnableOnOffLegacy);
                _AddToMap(AntilegionellaTemp, eMenuItemDTO.AntilegionellaSetTempLegacy);
                _AddToMap(AntilegionellaFreq, eMenuItemDTO.AntilegionellaSetDayLegacy);
                _AddToMap(MaxChAdjustable, eMenuItemDTO.ChHeatingRateAdjustable);
                _AddToMap(DhwSetTemp, eMenuItemDTO.DhwTempSetForLegacy);

                if (currPlant.IsDhwProgSupported.ValueOrDefault())
                {
                    _AddToMap(DhwMode, eMenuItemDTO.DhwProgEnable);
                }
            }
        }

        protected override void _DoEnsureLoaded(AppStateSnapshot appState)
        {
            // Fails the precondition with the given id when appState is null.
            Check.That<PreCondition>().WithId("171018144659").IsNotNull(appState);

            // A pending operation with this tag means a load is already queued, so a second call
            // returns without enqueuing another; the tag must match the one passed to
            // DelegateAsyncOperation below.
            if (
                OperationQueue.@_.PendingOperations()
                    .OfType<DelegateAsyncOperation>()
                    .Any(x => x.Tag == "LoadRaldetraBoilerSettings"))
            {
                return;
            }

            m_cancellationTokenSource = new CancellationTokenSource();

            // On failure IsLoaded stays false, which keeps Save disabled, and State is left as it
            // was.
            Action<bool> onCompleted = success =>
            {
                IsLoading.Value = false;
                IsLoaded.Value = success;

                if (success)
                {
                    State.Value = eState.Loaded;
                }
            };

            // The operation ignores its own argument and runs _LoadMenuItemsTask with the appState
            // captured here.
            var operation = new DelegateAsyncOperation(appState, "LoadRaldetraBoilerSettings", x => _LoadMenuItemsTask(appState, onCompleted), false, false, false);
            OperationQueue.@_.Enqueue(operation);
            // Cancelling this token removes the queued operation from OperationQueue.
            m_cancellationTokenSource.Token.Register(() => OperationQueue.@_.RemoveWhere(op => op == operation));
        }
    }
}
