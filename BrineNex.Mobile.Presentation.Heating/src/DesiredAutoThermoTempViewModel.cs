/*
 * Loads the critical desired-temperature setting for one zone of a gateway from the local database
 * and exposes it as observables. User changes are written back through the data item service.
 * Refresh reads the plant mode and the automatic thermoregulation flag. The flag picks an absolute
 * setpoint item or an offset item, and the mode picks its cooling or heating variant. The chosen
 * item's range is clamped to fixed bounds in the plant's measurement system and the item is kept
 * in a field, so Refresh must run before ChangeTemperatureAsync, and it runs again on every entity
 * update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using UtilsLite;
using UtilsLite.Extensions;
using UtilsLite.Patterns;
using UtilsLite.Patterns.Mvvm;

using SQLite.Repos;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Infrastructure;
using BrineNex.Mobile.Core.Services;
using BrineNex.Common.UnitOfMeasures;
using eMeasurementSystem = BrineNex.Mobile.Entities.eMeasurementSystem;

namespace BrineNex.Mobile.Presentation.Heating
{
    public class DesiredAutoThermoTempViewModel : VwModelBase
    {
        #region Fields
        /// <summary>
        /// Bounds in metric units for the absolute setpoint used when automatic thermoregulation is
        /// off; for other measurement systems they go through ToUsCustomary before use.
        /// </summary>
        const double k_defaultMinMetricNoAutoThermo = 20;

        const double k_defaultMaxMetricNoAutoThermo = 100;

        /// <summary>
        /// Bounds in metric units for the offset setpoint used when automatic thermoregulation is
        /// on, symmetric around zero so the offset can go either way.
        /// </summary>
        const double k_defaultMinMetricVirt = -14;

        const double k_defaultMaxMetricVirt = 14;

        string _GatewayId;
        int _ZoneNumber;   
        /// <summary>
        /// Absolute setpoint item found by the last Refresh in non-automatic mode;
        /// ChangeTemperatureAsync writes to it, and it stays null if Refresh never found it.
        /// </summary>
        DataItem knobDataItem;
        /// <summary>
        /// Offset item found by the last Refresh in automatic mode, used the same way by
        /// ChangeTemperatureAsync.
        /// </summary>
        DataItem knobOffsetDataItem;
        #endregion

        #region Observables

        public ObservableProperty<Zone> Zone
        {
            get;
            private set;
        }

        public ObservableProperty<Boolean> IsAutomaticThermoregulation
        {
            get;
            private set;
        }

        public ObservableProperty<eMeasurementSystem> MeasurementSystem
        { get; protected set; }

        public ObservableProperty<decimal> Temperature
        { get; protected set; }

        public ObservableProperty<decimal> StepTemp
        { get; protected set; }

        /// <summary>
        /// Allowed bounds for Temperature: the overlap of the fixed default limits with the data
        /// item's own Min and Max.
        /// </summary>
        public ObservableProperty<Range<decimal>> RangeTemp
        { get; protected set; }
        #endregion

        #region Services
        public readonly Injectable<IDataItemService> DataItemService = new Injectable<IDataItemService>();
        #endregion

        #region Ctors
        public DesiredAutoThermoTempViewModel(string gatewayId, int zoneNumber)
            : base(isShared: false)
        {
            _GatewayId = gatewayId;
            _ZoneNumber = zoneNumber;
        }
        #endregion

        #region Implementation of VwModelBase overrides

        /// <summary>
        /// Registers each observable property with the base class under its name, with a setter
        /// lambda that assigns it.
        /// </summary>
        protected override void _DoInitObservables()
        {
            base._DoInitObservables();
            this._AddObservable(this, x => x.Zone, (self, val) => self.Zone = val, "Zone");
            this._AddObservable(this, x => x.IsAutomaticThermoregulation, (self, val) => self.IsAutomaticThermoregulation = val, "IsAutomaticThermoregulation");
            this._AddObservable(this, x => x.MeasurementSystem, (self, val) => self.MeasurementSystem = val, "MeasurementSystem");
            this._AddObservable(this, x => x.RangeTemp, (self, val) => self.RangeTemp = val, "RangeTemp");
            this._AddObservable(this, x => x.StepTemp, (self, val) => self.StepTemp = val, "StepTemp");
            this._AddObservable(this, x => x.Temperature, (self, val) => self.Temperature = val, "Temperature");
        }

        /// <summary>
        /// Recuperare tutti i parametri dal database
        /// </summary>
        public override void Refresh()
        {
            // When no zone has this number, the method returns here and leaves every other
            // observable as it was.
            Zone.Value = Database._.Zones.Where(AppState.Value.CurrentGatewayId).FirstOrDefault(x => x.ZoneNumber == _ZoneNumber);

            if (this.Zone.Value == null)
            {
                return;
            }

            MeasurementSystem.Value = Database._.Plants.Get(_GatewayId).MeasurementSystem;

            var features = Database._.PlantFeatures.Get(_GatewayId);

            // Only the candidate items that the plant's features list as requestable are read; see
            // _DataItems.
            var dataItems = Database._.DataItems.Where(_GatewayId, _DataItems(features));

            // First throws if PlantMode is not among the items read, for instance when the plant
            // does not list it as requestable; the same holds for AutomaticThermoregulation below.
            bool cooling = dataItems.First(x => x.ItemId == eDataItemId.PlantMode).ToOptionVariable<ePlantMode>().IsCooling();

            IsAutomaticThermoregulation.Value = dataItems.First(x => x.ItemId == eDataItemId.AutomaticThermoregulation).ValueAsBoolean();

            if (!IsAutomaticThermoregulation.Value)
            {
                // Cooling reads the C item and heating reads the H item.
                eDataItemId eDataCritical = cooling ? eDataItemId.ZC_DesiredRuleCritTempC : eDataItemId.ZC_DesiredRuleCritTempH;
                double lowerLimit;
                double upperLimit;
                // With metric units, 20 and 100 are used unchanged; otherwise both pass through
                // ToUsCustomary first.
                if (MeasurementSystem.Value == eMeasurementSystem.Metric)
                {
                    lowerLimit = k_defaultMinMetricNoAutoThermo;
                    upperLimit = k_defaultMaxMetricNoAutoThermo;
                }
                else
                {
                    lowerLimit = TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricNoAutoThermo, true, 0.5);
                    upperLimit = TempOffsetValueConverter.ToUsCustomary(k_defaultMaxMetricNoAutoThermo, true, 0.5);
                }
                this.knobDataItem = this.Database._.DataItems.TryGet(this._GatewayId, this._ZoneNumber, eDataCritical);
                if (null != this.knobDataItem)
                {
                    var num = this.knobDataItem.ToNumericVariable();
                    // Clamp to the tighter of the two ranges; for example, item Min 5 and Max 90
                    // in metric gives 20..90.
                    decimal min = Convert.ToDecimal(Math.Max(lowerLimit, num.Min));
                    decimal max = Convert.ToDecimal(Math.Min(upperLimit, num.Max));
                     
                    // A step of 0 from the item is replaced by 1 so the range can still be stepped
                    // through.
                    StepTemp.Value = num.Step == 0 ? 1 : Convert.ToDecimal(num.Step);

                    RangeTemp.Value = new Range<decimal>(min, max);

                    Temperature.Value = Convert.ToDecimal(num.Value);
                    
                    
                }
            }
            else
            {
                // In automatic mode the zone setting is an offset, again with cooling and heating
                // variants.
                eDataItemId eDataCriticalOffset = cooling ? eDataItemId.ZC_DesiredRuleCritTempCOffs : eDataItemId.ZC_DesiredRuleCritTempHOffs;
                double lowerLimit;
                double upperLimit;
                if (MeasurementSystem.Value == eMeasurementSystem.Metric)
                {
                    lowerLimit = k_defaultMinMetricVirt;
                    upperLimit = k_defaultMaxMetricVirt;
                }
                else
                {
                    lowerLimit = TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricVirt, true, 0.5);
                    upperLimit = TempOffsetValueConverter.ToUsCustomary(k_defaultMaxMetricVirt, true, 0.5);
                }

                this.knobOffsetDataItem = this.Database._.DataItems.TryGet(this._GatewayId, this._ZoneNumber, eDataCriticalOffset);
                if (null != this.knobOffsetDataItem)
                {
                    var num = this.knobOffsetDataItem.ToNumericVariable();
                    // Same clamp as above; for example, item Min -20 and Max 10 in metric gives
                    // -14..10.
                    decimal min = Convert.ToDecimal(Math.Max(lowerLimit, num.Min));
                    decimal max = Convert.ToDecimal(Math.Min(upperLimit, num.Max));
                    
                    StepTemp.Value = num.Step == 0 ? 1 : Convert.ToDecimal(num.Step);

                    RangeTemp.Value = new Range<decimal>(min, max);

                    Temperature.Value = Convert.ToDecimal(num.Value);                  
                }
            }            
                

            // Covers the case where the knob item was not found, so neither branch set StepTemp
            // and it may still be zero.
            if(this.StepTemp.Value == decimal.Zero)
            {
                StepTemp.Value = 1;
            }
        }
        #endregion

        #region Temperature Change
        /// <summary>
        /// Writes a single value to the item chosen by the last Refresh, selected by
        /// IsAutomaticThermoregulation as read then, so the flag and the stored item come from the
        /// same Refresh. The value is sent as given, without clamping to RangeTemp, and the call
        /// uses CancellationToken.None.
        /// </summary>
        public async Task ChangeTemperatureAsync(decimal value)
        {
            //se la modalità non è automatica
            if (!IsAutomaticThermoregulation.Value)
            {
                await this.DataItemService._.SetItems(
                    AppState._.AuthToken,
                    AppState._.CurrentGatewayId,
                    new List<SetDataItem>()
                    {
                        SetDataItem.New(this.knobDataItem, value)
                    },
                    CancellationToken.None);
            }
            //se la modalità è automatica
            else
            {
                await this.DataItemService._.SetItems(
                    AppState._.AuthToken,
                    AppState._.CurrentGatewayId,
                    new List<SetDataItem>()
                    {
                        SetDataItem.New(this.knobOffsetDataItem, value)
                    },
                    CancellationToken.None);
            }            
        }
        #endregion

        #region PRIVATE METHODS
        /// <summary>
        /// Keeps the candidates that the plant lists as requestable, in candidate order; the hash
        /// set makes each membership test constant time.
        /// </summary>
        private static IEnumerable<eDataItemId> _DataItems(PlantFeatures features)
        {
            var requestableItems = Enumerable.ToHashSet(features.RequestableItems());
            return _CandidateDataItems().Where(x => requestableItems.Contains(x));
        }

        /// <summary>
        /// These are the items Refresh reads with First; a new entry here is only read if the plant
        /// also lists it as requestable.
        /// </summary>
        internal static IEnumerable<eDataItemId> _CandidateDataItems()
        {
            yield return eDataItemId.AutomaticThermoregulation;
            yield return eDataItemId.PlantMode;
        }

        /// <summary>
        /// Any added or updated entity triggers a full reload, without checking which entity
        /// changed.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, EventArgs<IEntity> e)
        {
            Refresh();
        }
        #endregion
    }
}
