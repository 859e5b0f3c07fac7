/*
 * Presents VMC synoptic data for one zone from 1 to 6. Raw readings (the four air temperatures,
 * humidity, a ppm reading named Cov, and the zone energy source) are copied from a VmcSynoptic
 * entity into observable properties. Compute rules then derive display strings and visibility
 * flags from those readings. Data enters in three ways: Refresh reads the stored entity for the
 * snapshot's gateway, entity added-or-updated events push a VmcSynoptic directly, and the Reload
 * command queues an operation and waits for it. A missing temperature is replaced by a sentinel
 * that is shown as "ERR", and a missing or out-of-range humidity or Cov reading hides its icon.
 */
using System;
using System.Globalization;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using BrineNex.Mobile.Core;
using BrineNex.Mobile.Core.Operations;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using SQLite.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns.Mvvm;

namespace BrineNex.Mobile.Presentation.Heating
{  
    public class VmcSynopticViewModel : VwModelBase, ILoadableViewModel 
    {
        #region Members

        private const string k_ppm = " ppm";
        private const string k_percentage = " %";
        /// <summary>
        /// Sentinel written into a temperature property when the synoptic has no value for it;
        /// _GetFormattedValue turns it into "ERR".
        /// </summary>
        private const double k_errorTemp = -2147483648d;
        /// <summary>
        /// A humidity or Cov reading whose absolute value reaches this bound is treated as having
        /// no sensor.
        /// </summary>
        private const double k_errorSensor = 3276d;
        /// <summary>
        /// Selects which ZoneN fields _Refresh copies and is passed to every AppState snapshot.
        /// </summary>
        private readonly int m_zoneNumer;

        public ObservableProperty<int> ZoneNumber { get; protected set; }
        public ObservableProperty<bool> IsVmcZone { get; protected set; }
        public ObservableProperty<double?> Humidity { get; protected set; }
        public ObservableProperty<string> HumidityFormatted { get; protected set; }

        public ObservableProperty<double?> Cov { get; protected set; }
        public ObservableProperty<string> CovFormatted { get; protected set; }

        public ObservableProperty<double> ExternalAirTemp { get; protected set; }
        public ObservableProperty<double> EjectedAirTemp { get; protected set; }
        public ObservableProperty<double> InletAirTemp { get; protected set; }
        public ObservableProperty<double> OutletAirTemp { get; protected set; }

        public ObservableProperty<eZoneEnergySource> ZoneEnergySource { get; protected set; }

        public ObservableProperty<bool> IsCovSensorPresent { get; protected set; }
        public ObservableProperty<bool> IsCovIconVisible { get; protected set; }
        public ObservableProperty<bool> IsHumidityIconVisible { get; protected set; }
        public ObservableProperty<bool> IsHumiditySensorPresent { get; protected set; }
        public ObservableProperty<bool> IsCooling { get; protected set; }
        public ObservableProperty<string> ExternalAirTempFormatted { get; protected set; }
        public ObservableProperty<string> EjectedAirTempFormatted { get; protected set; }
        public ObservableProperty<string> InletAirTempFormatted { get; protected set; }
        public ObservableProperty<string> OutletAirTempFormatted { get; protected set; }
        public ObservableProperty<bool> IsLoading { get; protected set; }

        public IMvvmCommand Reload { get; protected set; }
        #endregion

        public VmcSynopticViewModel(int zoneNumer)
            : base(false)
        {
            // The expression passed here is true only for zones 1 to 6, the same range _Refresh
            // has cases for.
            Check.That<PreCondition>().WithId("200625121059").IsNotNull(zoneNumer > 0 && zoneNumer < 7);

            m_zoneNumer = zoneNumer;
            ZoneNumber.Value = m_zoneNumer;

            // Each Compute rule recomputes its target whenever a listed source changes; here every
            // formatted temperature follows its raw value through _GetFormattedValue.
            this.Compute(m => m.ExternalAirTempFormatted).DependsOn(m => m.ExternalAirTemp).Apply(_GetExternalAirTempFormatted);
            this.Compute(m => m.EjectedAirTempFormatted).DependsOn(m => m.EjectedAirTemp).Apply(_GetEjectAirTempFormatted);
            this.Compute(m => m.InletAirTempFormatted).DependsOn(m => m.InletAirTemp).Apply(_GetInletAirTempFormatted);
            this.Compute(m => m.OutletAirTempFormatted).DependsOn(m => m.OutletAirTemp).Apply(_GetOutletAirTempFormatted);

            // Presence flags depend only on the raw reading; the icon flags below combine them
            // with IsVmcZone, so a reading change passes through two levels of rules.
            this.Compute(m => m.IsHumiditySensorPresent).DependsOn(m => m.Humidity).Apply(_IsHumiditySensorPresent);
            this.Compute(m => m.IsCovSensorPresent).DependsOn(m => m.Cov).Apply(_IsCovSensorPresent);

            this.Compute(m => m.HumidityFormatted).DependsOn(m => m.Humidity).Apply(_GetHumidityFormatted);
            this.Compute(m => m.CovFormatted).DependsOn(m => m.Cov).Apply(_GetCovFormatted);

            this.Compute(m => m.IsHumidityIconVisible).DependsOn(m => m.IsHumiditySensorPresent).DependsOn(m => m.IsVmcZone).Apply(_IsHumidityIconVisible);
            this.Compute(m => m.IsCovIconVisible ).DependsOn(m => m.IsCovSensorPresent).DependsOn(m => m.IsVmcZone).Apply(_IsCovIconVisible);
            
            // ZoneNumber is listed as a source, but _IsVmcZone reads only ZoneEnergySource.
            this.Compute(m => m.IsVmcZone)
                .DependsOn(m => m.ZoneNumber)
                .DependsOn(m => m.ZoneEnergySource)
                .Apply(_IsVmcZone);

            // The command is never disabled; _Reload itself decides whether to start, based on
            // IsLoading and Reload.Running.
            this.Command(x => x.Reload).AlwaysEnabled().Execute(_Reload);

            // These calls come after every Compute rule is registered, so the dependents wired
            // above exist before the sources signal.
            _Pulse(OutletAirTemp);
            _Pulse(InletAirTemp);
            _Pulse(EjectedAirTemp);
            _Pulse(ExternalAirTemp);
            _Pulse(Cov);
            _Pulse(Humidity);
           
        }
        /// <summary>
        /// Takes a snapshot for this zone, queues a ReloadVmcSynopticDataAsyncOperation and waits
        /// for it; the operation's results are not read here.
        /// </summary>
        private async void _Reload(object[] obj)
        {
            // Runs when no reload is in progress, or whenever IsLoading is set even if one is.
            if (IsLoading || !Reload.Running)
            {
                ResetDirty();
                AppStateSnapshot snapshot = AppState.Value.TakeSnapshot(m_zoneNumer);
                
                Reload.Running.Value = !IsLoading;

                var operation = new ReloadVmcSynopticDataAsyncOperation(snapshot);
                OperationQueue.Value.Enqueue(operation);
                await _Await(operation);

                // Both flags are cleared after the await, whichever of them was set on entry.
                Reload.Running.Value = false;
                IsLoading.Value = false;
            }
        }

        /// <summary>
        /// The number uses the default ToString of the current culture, so 45.5 gives "45.5 %"
        /// under a period-decimal culture; a null reading gives "- %".
        /// </summary>
        private static string _GetHumidityFormatted(VmcSynopticViewModel arg)
        {
            if (arg.Humidity.Value != null)
            {
                return arg.Humidity.Value + k_percentage;
            }

            return "-" + k_percentage;
        }

        /// <summary>
        /// For example, 800 gives "800 ppm" and a null reading gives "- ppm".
        /// </summary>
        private static string _GetCovFormatted(VmcSynopticViewModel arg)
        {
            if (arg.Cov.Value != null)
            {
                return arg.Cov.Value + k_ppm;
            }

            return "-" + k_ppm;
        }

        private static void _Pulse(IPulsable pulsable)
        {
            pulsable.Pulse();
        }

        /// <summary>
        /// The icon needs both a VMC zone and a present sensor; a present sensor in a non-VMC zone
        /// stays hidden.
        /// </summary>
        private static bool _IsHumidityIconVisible(VmcSynopticViewModel arg)
        {
            return arg.IsVmcZone.Value && arg.IsHumiditySensorPresent.Value;
        }

        private static bool _IsCovIconVisible(VmcSynopticViewModel arg)
        {
            return arg.IsVmcZone.Value && arg.IsCovSensorPresent.Value;        
        }

        private static string _GetOutletAirTempFormatted(VmcSynopticViewModel arg)
        {
            return _GetFormattedValue( arg.OutletAirTemp);
        }

        private static string _GetInletAirTempFormatted(VmcSynopticViewModel arg)
        {
            return _GetFormattedValue(arg.InletAirTemp);
        }

        private static string _GetExternalAirTempFormatted(VmcSynopticViewModel arg)
        {
            return _GetFormattedValue(arg.ExternalAirTemp);
        }

        private static string _GetEjectAirTempFormatted(VmcSynopticViewModel arg)
        {
            return _GetFormattedValue(arg.EjectedAirTemp);
        }

        /// <summary>
        /// Compares against the sentinel with a 0.001 tolerance rather than equality. Other values
        /// keep at most one decimal in invariant culture, for example 21.46 gives "21.5°", 20.0
        /// gives "20°" and -3.04 gives "-3°".
        /// </summary>
        private static string _GetFormattedValue(ObservableProperty<double> observable)
        {
            if (Math.Abs(observable.Value - k_errorTemp) < 0.001)
            {
                return "ERR";
            }
            return observable.Value.ToString("0.#°", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null means no sensor; otherwise the sensor counts as present only below 3276 in absolute
        /// value, so 55 gives true while 3276 or -3300 give false.
        /// </summary>
        private static bool _IsHumiditySensorPresent(VmcSynopticViewModel model)
        {
            if (model.Humidity.Value == null) {  return false; }
            return Math.Abs(model.Humidity.Value.ValueOrDefault()) < k_errorSensor;
        }

        /// <summary>
        /// Applies the same null and bound rule as _IsHumiditySensorPresent, to the Cov reading.
        /// </summary>
        private static bool _IsCovSensorPresent(VmcSynopticViewModel model)
        {
            if (model.Cov.Value == null) {  return false; }
            return Math.Abs(model.Cov.Value.ValueOrDefault()) < k_errorSensor; 
        }

        /// <summary>
        /// Decided by VmcHelper from the energy source alone.
        /// </summary>
        private static bool _IsVmcZone(VmcSynopticViewModel model)
        {
            if (VmcHelper.IsVmcZone( model.ZoneEnergySource.Value)) {  return true; }

            return false;
        }

        /// <summary>
        /// When the database has no synoptic for the snapshot's gateway, a new entity carrying only
        /// GatewayId goes through the same null handling in _Refresh.
        /// </summary>
        public override void Refresh()
        {
            AppStateSnapshot snapshot = AppState.Value.TakeSnapshot(m_zoneNumer);
            VmcSynoptic synoptic = Database.Value.VmcSynoptics.TryGet(snapshot.CurrentGatewayId) ?? new VmcSynoptic{GatewayId = snapshot.CurrentGatewayId};
            _Refresh(synoptic );
        }

        /// <summary>
        /// Every VmcSynoptic that is added or updated is applied; other entity types are ignored.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            VmcSynoptic vmcSynoptic = e.Value as VmcSynoptic;
            if (vmcSynoptic != null) {_Refresh(vmcSynoptic  ); }
        }


        /// <summary>
        /// Only the fields of zone m_zoneNumer are copied, and the default case leaves the
        /// zone-specific properties unchanged. A missing energy source becomes the enum's default
        /// value.
        /// </summary>
        private void _Refresh(VmcSynoptic synoptic)
        {
            switch (m_zoneNumer)
            {
                case 1:
                    ZoneEnergySource.Value= synoptic.Zone1EnergySource.ValueOrDefault();
                    Cov.Value = synoptic.Zone1Cov;
                    Humidity.Value = synoptic.Zone1Humidity;
                    break;
                case 2:
                    ZoneEnergySource.Value = synoptic.Zone2EnergySource.ValueOrDefault();
                    Cov.Value = synoptic.Zone2Cov;
                    Humidity.Value = synoptic.Zone2Humidity;
                    break;
                case 3:
                    ZoneEnergySource.Value = synoptic.Zone3EnergySource.ValueOrDefault();
                    Cov.Value = synoptic.Zone3Cov;
                    Humidity.Value = synoptic.Zone3Humidity;
                    break;
                case 4:
                    ZoneEnergySource.Value = synoptic.Zone4EnergySource.ValueOrDefault();
                    Cov.Value = synoptic.Zone4Cov;
                    Humidity.Value = synoptic.Zone4Humidity;
                    break;
                case 5:
                    ZoneEnergySource.Value = synoptic.Zone5EnergySource.ValueOrDefault();
                    Cov.Value = synoptic.Zone5Cov;
                    Humidity.Value = synoptic.Zone5Humidity;
                    break;
                case 6:
                    ZoneEnergySource.Value = synoptic.Zone6EnergySource.ValueOrDefault();
                    Cov.Value = synoptic.Zone6Cov;
                    Humidity.Value = synoptic.Zone6Humidity;
                    break;
                default:
                    break;
            }

            // Plant data is looked up by AppState's current gateway rather than by the synoptic's
            // GatewayId, and it is used only to set IsCooling.
            PlantData plantData = Database.Value.PlantData.Get(AppState.Value.CurrentGatewayId);
            IsCooling.Value = PlantModeHelper.IsCooling(plantData.PlantMode);


            // These temperatures are shared by all zones rather than read per zone. A null becomes
            // k_errorTemp, so the matching formatted property shows "ERR".
            ExternalAirTemp.Value = synoptic.ExternalAirTemp.ValueOrDefault(k_errorTemp);
            EjectedAirTemp.Value = synoptic.EjectedAirTemp.ValueOrDefault(k_errorTemp);
            InletAirTemp.Value = synoptic.InletAirTemp.ValueOrDefault(k_errorTemp);
            OutletAirTemp.Value =synoptic.OutletAirTemp.ValueOrDefault(k_errorTemp);
        }


    }
}
