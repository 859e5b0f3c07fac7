/*
 * Shows and changes the desired temperature of one virtual heating zone. Refresh finds the zone,
 * reads the plant's measurement system and asks the virtual zones helper which data item drives
 * the zone's knob and which mode it works in. It then fills the step, range and current value from
 * that data item, clamped to built-in defaults. ChangeTemperatureAsync writes a new value to the
 * data item cached by the last Refresh for the active mode. Any entity added or updated triggers
 * Refresh again.
 */
namespace BrineNex.Mobile.Presentation.Heating
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using BrineNex.Common.UnitOfMeasures;
    using BrineNex.Mobile.Entities;
    using BrineNex.Mobile.Entities.Infrastructure;
    using UtilsLite;
    using UtilsLite.Patterns;
    using UtilsLite.Patterns.Mvvm;
    using eMeasurementSystem = BrineNex.Mobile.Entities.eMeasurementSystem;

    public class DesiredVirtualTemperatureViewModel
        : VwModelBase
    {
        /// <summary>
        /// Default knob bounds in metric units, used as outer limits: 20 to 100 in flow-temperature
        /// mode and -14 to 14 in offset mode. They are converted when the plant is not metric.
        /// </summary>
        private const double k_defaultMinMetricNoAutoThermo = 20.0D;
        private const double k_defaultMaxMetricNoAutoThermo = 100.0D;
        private const double k_defaultMinMetricVirt = -14.0D;
        private const double k_defaultMaxMetricVirt = 14.0D;

        public readonly Injectable<IVirtualZonesHelper> VirtualZonesHelper = new Injectable<IVirtualZonesHelper>();
        public readonly Injectable<Core.Services.IDataItemService> DataItemService = new Injectable<Core.Services.IDataItemService>();

        public ObservableProperty<Zone> Zone
        { get; private set; }
        public ObservableProperty<eVirtOperativeMode> VirtualOperativeMode
        { get; private set; }

        public ObservableProperty<eMeasurementSystem> MeasurementSystem
        { get; protected set; }
        public ObservableProperty<decimal> Temperature
        { get; protected set; }
        public ObservableProperty<decimal> StepTemp
        { get; protected set; }
        public ObservableProperty<Range<decimal>> RangeTemp
        { get; protected set; }

        private readonly string _GatewayId;
        private readonly int _ZoneNumber;

        /// <summary>
        /// Cached by Refresh for the flow-temperature and offset modes. ChangeTemperatureAsync
        /// sends values through these items, so they must be set by a Refresh before any change is
        /// made.
        /// </summary>
        private DataItem knobDataItem;
        private DataItem knobOffsetDataItem;

        public DesiredVirtualTemperatureViewModel(string gatewayId, int zoneNumber)
            : base(isShared: false)
        {
            _GatewayId = gatewayId;
            _ZoneNumber = zoneNumber;
        }

        protected override void _DoInitObservables()
        {
            base._DoInitObservables();

            _AddObservable(this, x => x.Zone, (self, val) => self.Zone = val, "Zone");
            _AddObservable(this, x => x.VirtualOperativeMode, (self, val) => self.VirtualOperativeMode = val, "VirtualOperativeMode");

            _AddObservable(this, x => x.MeasurementSystem, (self, val) => self.MeasurementSystem = val, "MeasurementSystem");
            _AddObservable(this, x => x.RangeTemp, (self, val) => self.RangeTemp = val, "RangeTemp");
            _AddObservable(this, x => x.StepTemp, (self, val) => self.StepTemp = val, "StepTemp");
            _AddObservable(this, x => x.Temperature, (self, val) => self.Temperature = val, "Temperature");
        }

        public override void Refresh()
        {
            Zone.Value = Database._.Zones.Where(AppState.Value.CurrentGatewayId).FirstOrDefault(x => x.ZoneNumber == _ZoneNumber);
            // When no zone with this number exists for the current gateway, every other observable
            // keeps its previous value.
            if (Zone.Value == null)
            {
                return;
            }

            MeasurementSystem.Value = Database._.Plants.Get(_GatewayId).MeasurementSystem;

            // The same data item id is used both to work out the mode and to fetch the knob item
            // in either case below.
            eDataItemId operativeModeDataItemId = VirtualZonesHelper._.KnobDataItem(AppState._.CurrentGatewayId, _ZoneNumber);

            VirtualOperativeMode.Value = VirtualZonesHelper.Value.EvalueateOperativeMode(operativeModeDataItemId);
            switch (VirtualOperativeMode.Value)
            {
                case eVirtOperativeMode.FlowTemp:
                    {
                        // For non-metric plants, the metric default is passed through
                        // TempOffsetValueConverter.ToUsCustomary with the arguments true and 0.5.
                        double retMinVal = MeasurementSystem.Value == eMeasurementSystem.Metric ? k_defaultMinMetricNoAutoThermo : TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricNoAutoThermo, true, 0.5);
                        double retMaxVal = MeasurementSystem.Value == eMeasurementSystem.Metric ? k_defaultMaxMetricNoAutoThermo : TempOffsetValueConverter.ToUsCustomary(k_defaultMaxMetricNoAutoThermo, true, 0.5);

                        knobDataItem = Database._.DataItems.TryGet(_GatewayId, _ZoneNumber, operativeModeDataItemId);
                        if (knobDataItem != null)
                        {
                            NumericVariable numVar = knobDataItem.ToNumericVariable();

                            // The range is the overlap of the default bounds and the item's own
                            // limits. In metric, an item limited to 25..80 gives 25..80, and an
                            // item limited to 10..120 gives 20..100.
                            decimal retMin = Convert.ToDecimal(Math.Max(retMinVal, numVar.Min));
                            decimal retMax = Convert.ToDecimal(Math.Min(retMaxVal, numVar.Max));

                            // A step of zero is replaced by 1, so the temperature control always
                            // has a non-zero increment.
                            StepTemp.Value = numVar.Step == 0.0D ? 1.0M : Convert.ToDecimal(numVar.Step);
                            RangeTemp.Value = new Range<decimal>(retMin, retMax);
                            Temperature.Value = Convert.ToDecimal(numVar.Value);
                        }
                    }
                    break;
                case eVirtOperativeMode.OffsetTemp:
                    {
                        // Offset mode uses the narrower -14..14 default, so the value can be set
                        // below zero.
                        double retMinVal = MeasurementSystem.Value == eMeasurementSystem.Metric ? k_defaultMinMetricVirt : TempOffsetValueConverter.ToUsCustomary(k_defaultMinMetricVirt, true, 0.5);
                        double retMaxVal = MeasurementSystem.Value == eMeasurementSystem.Metric ? k_defaultMaxMetricVirt : TempOffsetValueConverter.ToUsCustomary(k_defaultMaxMetricVirt, true, 0.5);

                        // If no item is found, the step, range and temperature keep their earlier
                        // values and this field becomes null.
                        knobOffsetDataItem = Database._.DataItems.TryGet(_GatewayId, _ZoneNumber, operativeModeDataItemId);
                        if (knobOffsetDataItem != null)
                        {
                            NumericVariable numVar = knobOffsetDataItem.ToNumericVariable();

                            decimal retMin = Convert.ToDecimal(Math.Max(retMinVal, numVar.Min));
                            decimal retMax = Convert.ToDecimal(Math.Min(retMaxVal, numVar.Max));

                            StepTemp.Value = numVar.Step == 0.0D ? 1.0M : Convert.ToDecimal(numVar.Step);
                            RangeTemp.Value = new Range<decimal>(retMin, retMax);
                            Temperature.Value = Convert.ToDecimal(numVar.Value);
                        }
                    }
                    break;
            }
        }

        public async Task ChangeTemperatureAsync(decimal value)
        {
            // In any mode other than these two, nothing is sent.
            switch (VirtualOperativeMode.Value)
            {
                case eVirtOperativeMode.FlowTemp:
                    // The write goes to the gateway and auth token currently held in AppState and
                    // cannot be cancelled. The local observables are not updated here; they follow
                    // the next Refresh.
                    await DataItemService._.SetItems(AppState._.AuthToken, AppState._.CurrentGatewayId, new List<SetDataItem> { SetDataItem.New(knobDataItem, value) }, CancellationToken.None);
                    break;
                case eVirtOperativeMode.OffsetTemp:
                    await DataItemService._.SetItems(AppState._.AuthToken, AppState._.CurrentGatewayId, new List<SetDataItem> { SetDataItem.New(knobOffsetDataItem, value) }, CancellationToken.None);
                    break;
            }
        }

        /// <summary>
        /// Every added or updated entity reloads the whole view model, whatever its sender or type.
        /// </summary>
        protected override void _OnEntityAddedOrUpdated(object sender, UtilsLite.EventArgs<SQLite.Repos.IEntity> e)
        {
            Refresh();
        }
    }
}
