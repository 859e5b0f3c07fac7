/*
 * View model for one heating zone's smart-functions screen. Refresh reads the current gateway's
 * zone, zone mode and plant features from the local Database. From them it derives whether
 * pre-heating and smart scheduling are shown, and an Off, NotActive or Running state for each; any
 * entity change reruns it. The change methods reuse the DataItem references that Refresh captures,
 * so a successful Refresh must come first, and enabling either function first switches the zone to
 * time programming. Notification preferences go through an injectable proxy with a five-second
 * timeout, and a command stores the custom-log expiry in plant preferences.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities.Repos;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using System.Threading;

namespace BrineNex.Mobile.Presentation.Heating {
    public class SmartFunctionsViewModel : VwModelBase {
        // Construction
        public SmartFunctionsViewModel(int zoneNum) : base(false)
        {
            // Fixed for the instance's lifetime; it scopes both the AppState snapshot and every
            // data item lookup.
            m_zoneNum = zoneNum;
            // The command is never disabled and only persists the expiry seen; see
            // _CustomLogExpirationClosed.
            this.Command(x => x.CustomLogExpirationClosed)
            .AlwaysEnabled().Execute(_CustomLogExpirationClosed);
        }

        // Initialization
        public override void Refresh()
        {
            // A blank gateway id means there is nothing to load, so every observable keeps its
            // previous value.
            var appState = AppState._.TakeSnapshot(m_zoneNum);
            if (appState.CurrentGatewayId.IsNullOrBlank())
                return;

            m_gatewayId = appState.CurrentGatewayId;
            // Each early return below leaves all later observables and fields as they were, so a
            // missing zone also leaves m_zoneMode and the other DataItem fields null or stale.
            var zoneData = Database._.ZoneData.GetOrDefault(m_gatewayId, m_zoneNum);
            if (zoneData == null)
                return;

            m_zoneMode = Database._.DataItems.TryGet(zoneData.GatewayId, zoneData.ZoneNumber, eDataItemId.ZoneMode);
            if (m_zoneMode == null)
                return;
            // The stored value is converted to int and then to eZoneMode.
            ZoneMode.Value = (eZoneMode)(int)m_zoneMode.Value;

            var plantFeatures = Database._.PlantFeatures.TryGet(m_gatewayId);
            if (plantFeatures == null)
                return;

            OptimumStartVisible.Value = plantFeatures.PreHeatingSupported;
            if (OptimumStartVisible) {
                m_preHeatingEnabled = Database._.DataItems.TryGet(zoneData.GatewayId, zoneData.ZoneNumber, eDataItemId.PreHeatingEnabled);
                if (m_preHeatingEnabled == null)
                    return;

                var eh = m_preHeatingEnabled.ValueAsBoolean();
                // A feature that is enabled while the zone runs its time programme is Running, for
                // example enabled and TimeProg gives Running. Enabled under any other mode gives
                // NotActive, and disabled gives Off whatever the mode.
                if (ZoneMode == eZoneMode.TimeProg && eh)
                    PreHeatingState.Value = eSmartFunctionState.Running;
                else if (ZoneMode != eZoneMode.TimeProg && eh)
                    PreHeatingState.Value = eSmartFunctionState.NotActive;
                else
                    PreHeatingState.Value = eSmartFunctionState.Off;
            }
            else {
                // A feature the plant does not support is always reported as Off.
                PreHeatingState.Value = eSmartFunctionState.Off;
            }

            SmartSchedulingVisible.Value = plantFeatures.IsPilotSupported;
            if (SmartSchedulingVisible) {
                m_pilotOn = Database._.DataItems.TryGet(zoneData.GatewayId, zoneData.ZoneNumber, eDataItemId.IsZonePilotOn);
                if (m_pilotOn == null)
                    return;

                // Same table as pre-heating, driven by the pilot flag instead of the pre-heating
                // flag.
                if (m_pilotOn.ValueAsBoolean() && ZoneMode == eZoneMode.TimeProg)
                    SmartSchedulingState.Value = eSmartFunctionState.Running;
                else if (m_pilotOn.ValueAsBoolean() && ZoneMode != eZoneMode.TimeProg)
                    SmartSchedulingState.Value = eSmartFunctionState.NotActive;
                else
                    SmartSchedulingState.Value = eSmartFunctionState.Off;
            }
            else {
                SmartSchedulingState.Value = eSmartFunctionState.Off;
            }
            // These two lookups key on AppState's current gateway id rather than the snapshot's
            // m_gatewayId and use Get, not TryGet.
            var plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
            var pref = Database._.PlantPreferences.Get(AppState._.CurrentGatewayId);
            ShowExpCustomLog.Value = pref.ShowSmartFuncCustomLogDisclamer;
            // With an expiry of tomorrow the overlay shows; with no expiry or one already past it
            // is hidden.
            ShowBlackOverlay.Value = plant.CustomLogExpiresOn.HasValue && plant.CustomLogExpiresOn.Value > DateTime.Now;

        }

        // Observables etc.
        protected override void _DoInitObservables()
        {
            // Each registration pairs a getter and setter with the property's name.
            base._DoInitObservables();
            _AddObservable(this, x => x.ZoneMode, (self, val) => self.ZoneMode = val, "ZoneMode");
            _AddObservable(this, x => x.OptimumStartVisible, (self, val) => self.OptimumStartVisible = val, "OptimumStartVisible");
            _AddObservable(this, x => x.PreHeatingState, (self, val) => self.PreHeatingState = val, "PreHeatingState");
            _AddObservable(this, x => x.SmartSchedulingVisible, (self, val) => self.SmartSchedulingVisible = val, "SmartSchedulingVisible");
            _AddObservable(this, x => x.SmartSchedulingState, (self, val) => self.SmartSchedulingState = val, "SmartSchedulingState");
            _AddObservable(this, x => x.NotifyOnDerogaGeofencing, (self, val) => self.NotifyOnDerogaGeofencing = val, "NotifyOnDerogaGeofencing");
            _AddObservable(this, x => x.NotifyOnPrediction, (self, val) => self.NotifyOnPrediction = val, "NotifyOnPrediction");
            _AddObservable(this, x => x.ShowExpCustomLog, (self, val) => self.ShowExpCustomLog = val, "ShowExpCustomLog");
            _AddObservable(this, x => x.ShowBlackOverlay, (self, val) => self.ShowBlackOverlay = val, "ShowBlackOverlay");
            _AddCommand(this, x => x.CustomLogExpirationClosed, (self, val) => self.CustomLogExpirationClosed = val, "CustomLogExpirationClosed");
        }

        // Events subscribers
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            // Every entity added or updated anywhere triggers a full Refresh, with no filtering by
            // gateway or zone.
            Refresh();
        }

        /// <summary>
        /// Being async void, callers cannot await this or see its errors. An unsuccessful result
        /// leaves both flags unchanged, while an exception clears both to false.
        /// </summary>
        public async void RefreshSmartComfortPreferences()
        {
            try
            {
                var cancellation = new CancellationTokenSource();
                // The token is cancelled after 5000 milliseconds.
                cancellation.WithTimeout((int)TimeSpan.FromSeconds(5).TotalMilliseconds);

                var ar = await SmartComfortPreferencesProxy
                    ._.GetNotificationPreferenceStatus(AppState._.AuthToken, AppState._.CurrentGatewayId, cancellation.Token);
                if (ar.Success)
                {
                    NotifyOnDerogaGeofencing.Value = ar.Result.NotifyOnDerogaGeofencing;
                    NotifyOnPrediction.Value = ar.Result.NotifyOnPrediction;
                }
            }
            catch (Exception)
            {
                NotifyOnDerogaGeofencing.Value = false;
                NotifyOnPrediction.Value = false;
            }
        }

        public async Task<bool> ChangePreHeatingStateAsync(bool newVaule)
        {
            try
            {
                // Built from the DataItem captured by Refresh, with 1 for on and 0 for off.
                var uv = SetDataItem.New(m_preHeatingEnabled, newVaule ? 1: 0);

                if (newVaule)
                {
                    // Switching to time programming first lets the enabled feature come out as
                    // Running rather than NotActive on the next Refresh. Disabling leaves the zone
                    // mode alone.
                    await ChangeZoneModeToTimeProgAsync();
                }

                // No cancellation is passed, and any exception from this call or from the mode
                // change returns false.
                await DataItemService._.SetItems(AppState._.AuthToken, AppState._.CurrentGatewayId, new List<SetDataItem> { uv }, System.Threading.CancellationToken.None);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> ChangeSmartSchedulingStateAsync(bool newVaule)
        {
            try
            {
                if (newVaule)
                    await ChangeZoneModeToTimeProgAsync();

                var snap = AppState._.TakeSnapshot(m_zoneNum);
                // The pilot change is queued, not awaited, so true means only that it was
                // enqueued, not that the gateway applied it.
                OperationQueue._.Enqueue(new SetPilotAsyncOperation(snap, newVaule));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task ChangeZoneModeToTimeProgAsync()
        {
            // ZoneMode reflects the last Refresh; when it is already TimeProg no write is sent.
            // Exceptions from the write reach the caller.
            if (ZoneMode.Value != eZoneMode.TimeProg)
            {
                var uv = SetDataItem.New(m_zoneMode, (int)eZoneMode.TimeProg);

                await DataItemService._.SetItems(AppState._.AuthToken, AppState._.CurrentGatewayId, new List<SetDataItem> { uv }, System.Threading.CancellationToken.None);
            }
        }

        public void SetNotifyOnDerogaGeofencing(bool value)
        {
            try
            {
                var cancellation = new CancellationTokenSource();
                cancellation.WithTimeout((int)TimeSpan.FromSeconds(5).TotalMilliseconds);

                // The call is synchronous and sends both flags together, so the current prediction
                // flag is sent unchanged alongside the new value.
                var ar = SmartComfortPreferencesProxy._.SetNotificationPreferenceStatus(AppState._.AuthToken, AppState._.CurrentGatewayId, value, NotifyOnPrediction.Value, cancellation.Token);
                if (ar.Success)
                {
                    // A returned result overrides both flags; without one, the requested value is
                    // assumed to have been applied.
                    if (ar.Result != null) {
                        NotifyOnDerogaGeofencing.Value = ar.Result.NotifyOnDerogaGeofencing;
                        NotifyOnPrediction.Value = ar.Result.NotifyOnPrediction;
                    }
                    else {
                        NotifyOnDerogaGeofencing.Value = value;
                    }
                    return;
                }
            }
            catch (Exception)
            {
            }
            // Reached on an unsuccessful result or any exception. It sets the opposite of the
            // request, so asking for true and failing yields false, which flips a bound toggle
            // back.
            NotifyOnDerogaGeofencing.Value = !value;
        }

        public void SetNotifyOnPrediction(bool value)
        {
            try
            {
                var cancellation = new CancellationTokenSource();
                cancellation.WithTimeout((int)TimeSpan.FromSeconds(5).TotalMilliseconds);

                // Mirror of SetNotifyOnDerogaGeofencing: the current geofencing flag is sent
                // unchanged with the new prediction value.
                var ar = SmartComfortPreferencesProxy._.SetNotificationPreferenceStatus(AppState._.AuthToken, AppState._.CurrentGatewayId, NotifyOnDerogaGeofencing.Value, value, cancellation.Token);
                if (ar.Success)
                {
                    if (ar.Result != null) {
                        NotifyOnDerogaGeofencing.Value = ar.Result.NotifyOnDerogaGeofencing;
                        NotifyOnPrediction.Value = ar.Result.NotifyOnPrediction;
                    }
                    else {
                        // Without a result, the requested value is assumed to have been applied.
                        NotifyOnPrediction.Value = value;
                    }
                    return;
                }
            }
            catch (Exception)
            {
            }
            // Failure sets the opposite of the request, undoing a toggle the user just flipped.
            NotifyOnPrediction.Value = !value;
        }

        /// <summary>
        /// Resolved through Injectable; this view model uses it to write data items.
        /// </summary>
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();

        /// <summary>
        /// Also resolved through Injectable; it fetches and sets the notification preference flags.
        /// </summary>
        public readonly Injectable<ISmartComfortPreferencesProxy> SmartComfortPreferencesProxy = new Injectable<ISmartComfortPreferencesProxy>();

        // Properties
        public ObservableProperty<eZoneMode> ZoneMode { get; private set; }

        public ObservableProperty<bool> OptimumStartVisible { get; private set; }

        public ObservableProperty<eSmartFunctionState> PreHeatingState { get; private set; }

        public ObservableProperty<bool> SmartSchedulingVisible { get; private set; }

        public ObservableProperty<eSmartFunctionState> SmartSchedulingState { get; private set; }

        public ObservableProperty<bool> NotifyOnDerogaGeofencing { get; private set; }

        public ObservableProperty<bool> NotifyOnPrediction { get; private set; }

        /// <summary>
        /// True only while the plant has a custom-log expiry in the future, as computed at the end
        /// of Refresh.
        /// </summary>
        public ObservableProperty<bool> ShowBlackOverlay { get; protected set; }

        /// <summary>
        /// Copied from the plant preference's disclaimer flag on each Refresh.
        /// </summary>
        public ObservableProperty<bool> ShowExpCustomLog { get; protected set; }

        public IMvvmCommand CustomLogExpirationClosed { get; protected set; }

        /// <summary>
        /// Records the plant's current custom-log expiry as the last one shown and persists it with
        /// AddOrUpdate; no observable is changed here.
        /// </summary>
        void _CustomLogExpirationClosed(object[] obj)
        {
            var plant = Database._.Plants.Get(AppState._.CurrentGatewayId);
            var pref = Database._.PlantPreferences.Get(AppState._.CurrentGatewayId);
            pref.LastSmartFuncCustomLog = plant.CustomLogExpiresOn;
            Database._.PlantPreferences.AddOrUpdate(pref);
        }

        // Fields
        string m_gatewayId;
        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        int m_zoneNum;
        /// <summary>
        /// The zone mode data item, captured by Refresh and null until a Refresh gets that far;
        /// ChangeZoneModeToTimeProgAsync writes through it.
        /// </summary>
        DataItem m_zoneMode;
        /// <summary>
        /// Captured only when pre-heating is supported; ChangePreHeatingStateAsync builds its
        /// update from it.
        /// </summary>
        DataItem m_preHeatingEnabled;
        /// <summary>
        /// Holds the pilot flag read by Refresh; it is used only there.
        /// </summary>
        DataItem m_pilotOn;

        // Types
        public enum eSmartFunctionState
        {
            Off,
            NotActive,
            Running,
            /// <summary>
            /// These aliases share the underlying values: Active equals Running, Disabled equals
            /// Off and Enabled equals NotActive, so a comparison cannot tell an alias from its
            /// target.
            /// </summary>
            Active = Running,
            Disabled = Off,
            Enabled = NotActive,
        };
    }
}
