/*
 * Partial view model for a heating home screen: it reloads zone and plant state from the local
 * database and turns knob, mode, holiday, fireplace and derogation changes into queued operations.
 * Database events and knob moves arrive through suppressors; database events end in Refresh, while
 * knob changes enqueue a temperature or derogation operation. Every method works on the zone in
 * m_zoneNum through a fresh AppState snapshot, so changing zone must update that field before
 * refreshing. Icon, notification and visibility helpers derive display state from the view model's
 * observable values in a fixed order of priority.
 */
using System;
using System.Linq;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Configuration;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Core.Services;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Entities.Repos;
using BrineNex.Mobile.Presentation.Heating.Infrastructure;
using BrineNex.Mobile.Presentation.Tutorials;

namespace BrineNex.Mobile.Presentation.Heating
{
    public partial class HomeViewModel : VwModelBase, IPercToTempStrategyContext, ITutorialLifeCycle, ILoadableViewModel
    {
        #region Db and App State Events

        /// <summary>
        /// Runs when the database event suppressor lets an event through; the DataItem, TimeProg,
        /// Preference and RemoteControl changes passed on by _OnEntityAddedOrUpdated end here as
        /// one full Refresh.
        /// </summary>
        void _Handle_DbEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, EventArgs> e)
        {
            Refresh();
        }

        /// <summary>
        /// Applies a knob value that survived the knob suppressor. Virtual-zone plants and plain
        /// zones get a temperature operation that reloads home data afterwards. Programmed zones
        /// instead get a derogation, which is sent at once only if one is already active; otherwise
        /// it is only stored as ProposedZoneDeroga. m_knobDirty is cleared at the end, except on
        /// the early return when there is no gateway.
        /// </summary>
        void _Handle_KnobEventSuppressor_Survived(object sender, SurvivedEventArgs<Null, UtilsLite.EventArgs<decimal>> e)
        {
            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);
            if (!snapshot.HasCurrentGateway)
                return;

            var roundedTemp = e.Args.Value;
            var plantFeatures = Database.@_.PlantFeatures.Get(snapshot.CurrentGatewayId);

            if (plantFeatures.HasVirtualZones)
            {
                OperationQueue.@_.Enqueue(new SetVirtChTemperatureAsyncOperation(snapshot, roundedTemp, null, s => new ReloadHomeDataAsyncOperation(s, fromUser: true)).WithDefaultRunDelay());
            }
            else if (IsZoneProgram.Value || IsZoneProgramSmart.Value)
            {
                // An active derogation keeps its own expiry. A new one expires three hours after
                // the plant's local time, rounded down to a quarter hour: 14:37 floors to 14:30
                // and gives 17:30.
                var expirationDate =
                    IsZoneDeroga.Value
                    ? ZoneDerogaUntil.Value.ValueOrDefault()
                    : Database.@_.Plants.Get(snapshot.CurrentGatewayId).LocalTime(Clock.@_).RoundToMinutes(15, eRoundMode.Floor).AddHours(3);
                var derogaValue = new Deroga(enabled: true, temperature: roundedTemp, expiresOn: expirationDate);

                if (IsZoneDeroga.Value)
                {
                    OperationQueue.@_.Enqueue(new SetDerogaAsyncOperation(snapshot, derogaValue));
                }
                else
                {
                    ProposedZoneDeroga.Value = derogaValue;
                }
            }
            else
            {
                OperationQueue.@_.Enqueue(new SetChTemperatureAsyncOperation(snapshot, roundedTemp, null, s => new ReloadHomeDataAsyncOperation(s, fromUser: true)).WithDefaultRunDelay());
            }

            m_knobDirty = false;
        }

        /// <summary>
        /// Starts a reload only when a cached home item of the shown zone has expired under the
        /// slow policy. It does nothing without a gateway or while a load is already running.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        void _LoadDataIfExpired()
        {
            try
            {
                var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);
                if (!snapshot.HasCurrentGateway)
                    return;

                if (IsLoading.Value)
                    return;

                var isExpired = DataItemService
                                    .@_
                                    .AnyHomeItemExpired(
                                        gatewayId: snapshot.CurrentGatewayId,
                                        zoneFilter: ze => ze.Where(z => z.ZoneNumber == m_zoneNum),
                                        policy: Core.Services.CachePolicies.CacheExpirationPolicy.Slow);

                // IsLoading is set before Reload runs so the spinner shows at once. When nothing
                // expired it is set to false.
                IsLoading.Value = isExpired;

                if (isExpired)
                {
                    Reload.Execute(new object[0]);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteError(ex.Message);
            }
        }

        #endregion

        #region Overrides of VwModelBase/IInitizable

        /// <summary>
        /// Tutorial mode never subscribes to database events. After subscribing, only an active
        /// screen checks for stale data.
        /// </summary>
        public override void StartListeningDbEvents()
        {
            if (m_tutorialMode)
                return;

            base.StartListeningDbEvents();
            if (IsActive.Value)
                _LoadDataIfExpired();
        }

        /// <summary>
        /// Rebuilds the screen from stored data for the current gateway and zone. It returns early
        /// when there is no gateway, no plant data or no plant features. The gateway id and
        /// FirstZone are updated before the features check, so they can change even when _Refresh
        /// is not reached.
        /// </summary>
        public override void Refresh()
        {
            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);
            if (snapshot.CurrentGatewayId.IsNullOrBlank())
                return;

            m_CurrentGatewayId = snapshot.CurrentGatewayId;

            var plant = Database.@_.Plants.Get(snapshot.CurrentGatewayId);
            var plantData = Database.@_.PlantData.TryGet(snapshot.CurrentGatewayId);
            if (plantData == null)
                return;

            var zone_var = Database.@_.Zones.Where(snapshot.CurrentGatewayId);

            // With no stored zone yet, the first zone number falls back to its default and
            // FirstZone is left empty.
            m_first_zoneNum = zone_var.Select(x => x.ZoneNumber).DefaultIfEmpty().Min();
            FirstZone.Value = zone_var.FirstOrDefault(x => x.ZoneNumber == m_first_zoneNum);

            ZoneData zoneData = Database.@_.ZoneData.GetOrDefault(snapshot.CurrentGatewayId, m_zoneNum);
            PlantFeatures features = Database.@_.PlantFeatures.TryGet(snapshot.CurrentGatewayId);
            if (features == null)
                return;

            DhwProgSupported.Value = features.IsDhwProgSupported ?? false;

            _Refresh(plant, plantData, zoneData, features);
        }

        /// <summary>
        /// The strategy is created first so the field is set even on the early returns. It is
        /// created again after HasVirtualZones is updated, so the factory, which gets this view
        /// model as its context, sees the plant's current features.
        /// </summary>
        void _SetStrategy()
        {
            this.m_percToTempStrategy = PercToStrategyFactory.Create(this);

            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);
            if (snapshot.CurrentGatewayId.IsNullOrBlank())
                return;

            PlantFeatures features = Database.@_.PlantFeatures.TryGet(snapshot.CurrentGatewayId);
            if (features == null)
                return;

            HasVirtualZones = features.HasVirtualZones;
            this.m_percToTempStrategy = PercToStrategyFactory.Create(this);
        }

        /// <summary>
        /// Filters entity changes down to those that affect this screen and sends them to the
        /// database suppressor instead of refreshing at once. Tutorial mode and a missing gateway
        /// ignore all changes.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<SQLite.Repos.IEntity> e)
        {
            if (m_tutorialMode)
                return;

            var snapshot = AppState.@_.TakeSnapshot(m_zoneNum);
            if (!snapshot.HasCurrentGateway)
                return;

            switch (e.Value)
            {
                case DataItem dataItem:
                    {
                        if (dataItem.GatewayId == snapshot.CurrentGatewayId)
                        {
                            var itemId = (eDataItemId)dataItem.ItemId;

                            // Only data items shown on this screen trigger a refresh: the home
                            // items, the plant's holiday and the data of the zone shown (its mode,
                            // temperatures, derogation...). Zone-specific items must also belong
                            // to the zone being shown.
                            if (!_HomeItems.Any(x => x == itemId) && itemId != eDataItemId.Holiday && dataItem.Zone != m_zoneNum)
                                break;

                            // A home item that passed the first check is still dropped when it is
                            // zone-specific and belongs to another zone. For example, a zone-2
                            // item is dropped while zone 1 is shown.
                            if (dataItem.Zone != m_zoneNum && DataItemHelper.HasZone(itemId))
                                break;

                            m_dbEventSuppressor!.NotifyEvent(Null.Instance, EventArgs.Empty);
                        }
                    }
                    break;

                case TimeProg timeProg:
                    {
                        // A program whose id carries no zone falls back to the default zone
                        // number, so it matches only when that equals m_zoneNum.
                        if (timeProg.GatewayId != snapshot.CurrentGatewayId || ProgIdHelper.Zone(timeProg.ProgId).ValueOrDefault() != m_zoneNum)
                            break;

                        m_dbEventSuppressor!.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }
                    break;

                // Any Preference change triggers a refresh whatever its gateway; a RemoteControl
                // change does so only for the current gateway.
                case Preference _:
                case RemoteControl remoteControl when remoteControl.GatewayId == snapshot.CurrentGatewayId:
                    {
                        m_dbEventSuppressor!.NotifyEvent(Null.Instance, EventArgs.Empty);
                    }
                    break;
            }
        }

        #endregion

        #region Methods

        #region Convert

        /// <summary>
        /// The fireplace control shows only for the Alnolor brand, and only while the plant is on
        /// and the zone is not off, on holiday, in summer, cooling or blocked by an error.
        /// </summary>
        bool _FireplaceVisible(HomeViewModel arg)
        {
            return this.AppSettings.@_.Brand == eBrand.Alnolor
                && !(arg.IsZoneOff.Value || !arg.IsOn.Value || arg.IsHoliday.Value || arg.IsSummer.Value || arg.IsCooling || arg.AnyBlockingError.Value);
        }
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a blocking error disables the knob only while
        /// remote control is pending or active. Zone off, summer, plant off, holiday and fireplace
        /// disable it on their own.
        /// </summary>
        static bool _IsKnobEnabled(HomeViewModel arg) => !(arg.IsZoneOff.Value || arg.IsSummer.Value || !arg.IsOn.Value || arg.IsHoliday.Value || arg.AnyBlockingError.Value && (arg.RemoteControlPending.Value || arg.RemoteControlActiveVisible.Value) || arg.IsZoneFireplace.Value);
        /// <summary>
        /// With the knob disabled no icon shows. Otherwise the first matching condition wins, and
        /// cooling is checked last in both branches.
        /// </summary>
        static FanFlameIconEnum _FanFlameIconMode(HomeViewModel arg)
        {
            if (!arg.KnobEnabled.Value)
                return FanFlameIconEnum.None;

            // Core Legacy line
            if (!arg.HybridSys.Value)
            {
                // Flame icon
                if (arg.IsFlameOn.Value && (arg.HasBoiler.Value || arg.CascadeSys.Value))
                    return FanFlameIconEnum.Flame;

                // Fan Heating
                if (arg.IsHeatingPumpOn.Value && (arg.PlantMode.Value == ePlantMode.HeatingOnly || arg.PlantMode.Value == ePlantMode.Winter) && (arg.HpSys.Value || arg.HpCascadeSys.Value))
                    return FanFlameIconEnum.FanHeating;

                // Fan Cooling
                if (arg.IsHeatingPumpOn.Value && (arg.PlantMode.Value == ePlantMode.Cooling || arg.PlantMode.Value == ePlantMode.CoolingOnly) && (arg.HpSys.Value || arg.HpCascadeSys.Value))
                    return FanFlameIconEnum.FanCooling;
            }
            // Hybrid
            else
            {
                // Fan Heating
                if (arg.IsHeatingPumpOn.Value && (arg.PlantMode.Value == ePlantMode.HeatingOnly || arg.PlantMode.Value == ePlantMode.Winter) && (arg.HpSys.Value || arg.HpCascadeSys.Value))
                    return FanFlameIconEnum.FanHeating;

                // Flame icon
                if (arg.IsFlameOn.Value && (arg.HasBoiler.Value || arg.CascadeSys.Value))
                    return FanFlameIconEnum.Flame;

                // Fan Cooling
                if (arg.IsHeatingPumpOn.Value && (arg.PlantMode.Value == ePlantMode.Cooling || arg.PlantMode.Value == ePlantMode.CoolingOnly) && (arg.HpSys.Value || arg.HpCascadeSys.Value))
                    return FanFlameIconEnum.FanCooling;
            }

            return FanFlameIconEnum.None;
        }

        #endregion
        #region Utils
        /// <summary>
        /// m_zoneNum is set before Refresh because Refresh and _LoadDataIfExpired take their
        /// snapshots from it. Selecting the zone already shown does nothing.
        /// </summary>
        private void _ChangeZone(int zone)
        {
            var isZoneChanged = m_zoneNum != zone;

            m_zoneNum = zone;

            if (isZoneChanged)
            {
                Refresh();
                _LoadDataIfExpired();
            }
        }

        #endregion

        #region Operations

        /// <summary>
        /// Builds one operation for the chosen mode; each one reloads home data as a follow-up. A
        /// value outside the five handled modes throws ArgumentOutOfRangeException before anything
        /// is enqueued.
        /// </summary>
        private void _SetOperativeMode(eOperMode value)
        {
            AsyncOperationBase op;

            switch (value)
            {
                case eOperMode.Winter:
                    op = new SetWinterAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), s => new ReloadHomeDataAsyncOperation(s, fromUser: true));
                    break;
                case eOperMode.Summer:
                    op = new SetSummerAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), s => new ReloadHomeDataAsyncOperation(s, fromUser: true));
                    break;
                case eOperMode.Cooling:
                    // Cooling is sent as plain Cooling when the plant lists it among its allowed
                    // modes, otherwise as CoolingOnly. This check reads the gateway from AppState
                    // directly, not from a snapshot.
                    if (Database.@_.PlantData.Get(AppState.@_.CurrentGatewayId).PlantMode.AllowedOptions.Contains(ePlantMode.Cooling))
                    {
                        op = new SetCoolingAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), s => new ReloadHomeDataAsyncOperation(s, fromUser: true));
                    }
                    else
                    {
                        op = new SetCoolingOnlyAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), s => new ReloadHomeDataAsyncOperation(s, fromUser: true));
                    }
                    break;
                case eOperMode.Heating:
                    op = new SetHeatingOnlyAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), s => new ReloadHomeDataAsyncOperation(s, fromUser: true));
                    break;
                case eOperMode.Off:
                    op = new TurnOffAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), s => new ReloadHomeDataAsyncOperation(s, fromUser: true));
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(value));
            }

            OperationQueue.@_.Enqueue(op);
        }

        /// <summary>
        /// Nothing is enqueued when the date equals the current holiday end. When no holiday is
        /// set, the date is compared with the default value.
        /// </summary>
        private void _SetHoliday(DateTime value)
        {
            if (HolidayUntilAsDate.Value.ValueOrDefault() != value)
            {
                OperationQueue.@_.Enqueue(new SetHolidayAsyncOperation(appState: AppState.@_.TakeSnapshot(m_zoneNum), expiresOn: value));
            }
        }

        /// <summary>
        /// This method is async void, so an exception could not reach the caller; every failure is
        /// caught here instead, and IsLoading is reset on both paths.
        /// </summary>
        async
        void _Reload(object[] obj)
        {
            try
            {
                Logger.WriteInfo($"Reload called");

                IsLoading.Value = true;
                Logger.WriteInfo($"Reload {ReloadDataOperation}");
                var fetchDataOp = ReloadDataOperation;
                await OperationQueue.@_.AddError(fetchDataOp, forceRunAsyncOp: true);
                // The awaited queue call does not throw on its own; ThrowIfError turns a failed
                // reload into an exception so it is logged below.
                fetchDataOp.ThrowIfError();
                IsLoading.Value = false;
            }
            catch (Exception ex)
            {
                IsLoading.Value = false;
                Logger.WriteError(ex.Message);
            }
        }

        private void _NextStep(object[] obj)
        {
            // The knob moves one step, and its percentage is recomputed from the new temperature
            // so the dial position follows the value.
            KnobValue.Value = KnobValue.Value + StepTemp.Value;
            KnobPercentage.Value = TemperatureToPercentage(Convert.ToDecimal(KnobValue.Value));
        }

        private void _PrevStep(object[] obj)
        {
            KnobValue.Value = KnobValue.Value - StepTemp.Value;
            KnobPercentage.Value = TemperatureToPercentage(Convert.ToDecimal(KnobValue.Value));
        }
        /// <summary>
        /// Turns a time of day into the next time it occurs in plant local time. At 22:00 local,
        /// 06:30 gives 06:30 tomorrow, while 23:00 stays today. IsZoneFireplace is set before the
        /// operation runs, so the screen changes at once.
        /// </summary>
        private void _SetFireplace(TimeSpan value)
        {
            var plantLocalTime = PlantLocalTime();
            var todayExpirationDate = (plantLocalTime.Date + value);

            if (todayExpirationDate < plantLocalTime)
                todayExpirationDate = todayExpirationDate.AddDays(1);

            IsZoneFireplace.Value = true;
            OperationQueue.@_.Enqueue(new RaldetraSetFireplaceAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), todayExpirationDate));
        }
        /// <summary>
        /// A null expiry asks the operation to clear the fireplace.
        /// </summary>
        private void _DeleteFireplace(object[] objects)
        {
            IsZoneFireplace.Value = false;
            OperationQueue.@_.Enqueue(new RaldetraSetFireplaceAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), null));
        }
        /// <summary>
        /// Expiry is worked out as in _SetFireplace. An expiry exactly equal to the current local
        /// time stays today, because only an earlier time moves to the next day.
        /// </summary>
        private void _SetDeroga(TimeSpan value)
        {
            var plantLocalTime = PlantLocalTime();
            var todayExpirationDate = (plantLocalTime.Date + value);

            if (todayExpirationDate < plantLocalTime)
                todayExpirationDate = todayExpirationDate.AddDays(1);

            Deroga currentDeroga = Database.Value.ZoneData.Get(AppState.@_.CurrentGatewayId, m_zoneNum).Deroga;
            // An enabled derogation with the same expiry is not sent again; the current desired
            // temperature is not compared.
            if (currentDeroga.Enabled && currentDeroga.ExpiresOn == todayExpirationDate)
            {
                return;
            }
            var deroga = new Deroga
            {
                ExpiresOn = todayExpirationDate,
                Enabled = true,
                Temperature = DesiredTemp.Value
            };
            OperationQueue.@_.Enqueue(new SetDerogaAsyncOperation(AppState.@_.TakeSnapshot(m_zoneNum), deroga));
        }

        /// <summary>
        /// Manual and fireplace zones show the program icon off. Standard and smart programs each
        /// have a plain variant and a derogation variant; any other mode also shows off.
        /// </summary>
        private static eProgramIconType _ProgramIconType(HomeViewModel model)
        {
            if (model.IsZoneManual.Value || model.IsZoneFireplace.Value)
                return eProgramIconType.Off;

            if (model.IsZoneProgram.Value)
            {
                var isDeroga = model.IsZoneDeroga.Value;
                return isDeroga ? eProgramIconType.WithDeroga : eProgramIconType.On;
            }

            if (model.IsZoneProgramSmart.Value)
            {
                var isDeroga = model.IsZoneDeroga.Value;
                return isDeroga ? eProgramIconType.SmartWithDeroga : eProgramIconType.Smart;
            }

            return eProgramIconType.Off;
        }

        /// <summary>
        /// Picks one notification by fixed priority: remote control, reduced control under BMS,
        /// non-blocking error, low-pressure prediction, plant off, holiday, summer, fireplace,
        /// pre-heating, virtual-zone notice, program state, monthly report, zone off, manual. The
        /// first condition that holds wins.
        /// </summary>
        private eNotificationType _NotificationType(HomeViewModel model)
        {
            if (RemoteControlPending == true)
                return eNotificationType.RemoteControlPending;

            if (RemoteControlActiveVisible == true)
                return eNotificationType.RemoteControlActive;

            if (model.BmsActive.Value)
                return eNotificationType.ReducedControlCapability;

            // While a non-blocking error is set, a programmed zone with an active derogation still
            // shows the derogation notice instead of the error.
            if (model.NotBlockingError.Value != null)
            {
                if (model.IsZoneProgram.Value || model.IsZoneProgramSmart.Value)
                {
                    if (model.IsZoneDeroga.Value)
                    {
                        return eNotificationType.Deroga;
                    }
                }
                return eNotificationType.Error;
            }

            if (HasLowPressurePrediction == true)
                return eNotificationType.PressurePrediction;

            if (!model.IsOn.Value)
                return eNotificationType.Off;

            if (model.IsHoliday.Value)
                return eNotificationType.Holiday;

            if (model.IsSummer.Value)
                return eNotificationType.Summer;

            if (model.IsZoneFireplace.Value)
                return eNotificationType.FireplaceActive;


            // Pre-heating is reported only for programmed zones with no active derogation.
            if (!model.IsZoneDeroga.Value && model.PreHeatingNotification.Value == true)
            {
                if (model.IsZoneProgram.Value || model.IsZoneProgramSmart.Value)
                {
                    return eNotificationType.PreHeating;
                }
            }

            if (model.ShowVirtZoneBottomSheetNotification.Value)
                return eNotificationType.VirtZoneNoTemp;

            // Programmed zones stop here. An active derogation takes precedence over the monthly
            // report, which in turn takes precedence over the plain program notice.
            if (model.IsZoneProgram.Value || model.IsZoneProgramSmart.Value)
            {
                var isDeroga = model.IsZoneDeroga.Value;
                if (isDeroga)
                    return eNotificationType.Deroga;

                if (model.IsFirstOfMonthReport.Value)
                    return eNotificationType.FirstOfMonthReport;

                return model.IsZoneProgram.Value ? eNotificationType.Program : eNotificationType.ProgramSmart;
            }

            if (model.IsFirstOfMonthReport.Value)
                return eNotificationType.FirstOfMonthReport;

            if (model.IsZoneOff.Value)
                return eNotificationType.ZoneOff;

            if (model.ShowVirtZoneBottomSheetNotification.Value)
                return eNotificationType.NoRoomSensor;

            if (model.IsZoneManual.Value)
                return eNotificationType.TurnOnProgram;

            return eNotificationType.None;
        }

        /// <summary>
        /// Recomputes the unit label beside the knob from the current state and stores it as a new
        /// string instance.
        /// </summary>
        public void UpdateLeftTextOnHomeKnobHandler()
        {
            var text = _SetLeftTextOnHomeKnobHandler(this);
            UnitLabelComputed.Value = new string(text.ToCharArray());
        }
        #endregion

        #endregion
    }
}
