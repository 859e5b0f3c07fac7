/*
 * Holds a gateway's current plant state as a repository entity keyed by GatewayId. This covers
 * mode options, hot-water temperature settings, readings and status flags. Its copy method
 * duplicates the variable objects instead of sharing them.
 */
using System;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using SQLite.Repos;
using BrineNex.Common.UnitOfMeasures;

namespace BrineNex.Mobile.Entities
{
    public class PlantData : IValidatable, IEntity, ICloneable
    {
        /// <summary>
        /// Every option and numeric variable starts as an empty instance, so a new object can be
        /// read without null checks. The option variables begin with no allowed options.
        /// </summary>
        public PlantData()
        {
            PlantMode = new OptionVariable<ePlantMode>();
            DhwMode = new OptionVariable<eDhwMode>();
            DhwComfortTemp = new NumericVariable();
            DhwTimeProgComfortTemp = new NumericVariable();
            DhwTimeProgEconomyTemp = new NumericVariable();
            HybridMode = new OptionVariable<eHybridMode>();
            HybridTankChargeMode = new OptionVariable<eHybridTankChargeMode>();
        }
        /// <summary>
        /// Also serves as the PrimaryKey, so two PlantData objects with the same GatewayId have the
        /// same key.
        /// </summary>
        public string GatewayId { get; set; }
        public OptionVariable<ePlantMode> PlantMode { get; set; }
        public OptionVariable<eDhwMode> DhwMode { get; set; }
        public OptionVariable<eHybridMode> HybridMode { get; set; }
        public OptionVariable<eHybridTankChargeMode> HybridTankChargeMode { get; set; }
        /// <summary>
        /// True when the data was read from the BSD cache of the server rather than the plant.
        /// </summary>
        public bool FromBsd { get; set; }
        public NumericVariable DhwComfortTemp { get; set; }
        public double? OutsideTemp { get; set; }
        public bool AutomaticThermoregulation { get; set; }
        public double? DhwStorageTemperature { get; set; }
        public NumericVariable DhwTimeProgComfortTemp { get; set; }
        public NumericVariable DhwTimeProgEconomyTemp { get; set; }
        public eWeather Weather { get; set; }
        public eMeasurementSystem MeasurementSystem { get; set; }
        public DateTime? HolidayUntil { get; set; }
        public bool FlameSensor { get; set; }
        public bool HeatingPumpOn { get; set; }
        public bool HeatingPumpResistorOn { get; set; }
        public bool HeatingPumpBoostDhw { get; set; }
        public bool HeatingPumpQuiet { get; set; }
        public bool HybridQuiet { get; set; }
        public bool DhwDisabled { get; set; }
        public bool DhwBoilerPresent { get; set; }

        /// <summary>
        /// Holiday mode counts as on whenever an end date is set. There is no separate flag, so
        /// setting HolidayUntil to null turns it off.
        /// </summary>
        public bool HolidayEnabled
        {
            get
            {
                return HolidayUntil.HasValue;
            }
        }

        public void Validate()
        {
            // Only GatewayId is checked; the variables and readings are not validated.
            Check.That<Invariant>().WithId("710201001009").IsNotNullOrEmpty(GatewayId);
        }

        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public DateTime LastUpdate { get; set; }

        #region ICloneable

        /// <summary>
        /// Returns the concrete type; the explicit ICloneable version hands back the same result as
        /// object.
        /// </summary>
        public PlantData Clone()
        {
            // Option and numeric variables are copied through their own Clone, so edits to the
            // copy stay out of the source. The scalar and nullable values set here are assigned
            // directly.
            return new PlantData
            {
                GatewayId = GatewayId,
                PlantMode = PlantMode.Clone(),
                AutomaticThermoregulation = AutomaticThermoregulation,
                DhwComfortTemp = DhwComfortTemp.Clone(),
                DhwTimeProgComfortTemp = DhwTimeProgComfortTemp.Clone(),
                DhwTimeProgEconomyTemp = DhwTimeProgEconomyTemp.Clone(),
                DhwStorageTemperature = DhwStorageTemperature,
                DhwMode = DhwMode.Clone(),
                HybridMode = HybridMode.Clone(),
                HybridTankChargeMode = HybridTankChargeMode.Clone(),
                FromBsd = FromBsd,
                OutsideTemp = OutsideTemp,
                HolidayUntil = HolidayUntil,
                LastUpdate = LastUpdate,
                Weather = Weather,
                MeasurementSystem = MeasurementSystem
            };

        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion
    }
}
