/*
 * Defines the PlantData table row that caches one gateway's plant state: its current modes, its
 * temperatures with their ranges, and its status flags. Each enum property holds the current mode,
 * and a matching string column holds the allowed set, because a column stores only one scalar
 * value.
 */
using System;
using SQLite;
using SQLite.Repos;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Repositories.SQLiteDb.DbRecords {
    [Table("PlantData")]
    public class PlantDataRecord : DbRecordBase {
        #region Properties

        /// <summary>
        /// GatewayId is the primary key, so each gateway has at most one row here.
        /// </summary>
        [PrimaryKey]
        public string GatewayId { get; set; }

        public DateTime? HolidayUntil { get; set; }

        public ePlantMode PlantMode { get; set; }
        public string AllowedPlantModes { get; set; }

        public eDhwMode DhwMode { get; set; }
        public string AllowedDhwModes { get; set; }

        public double OutsideTemp { get; set; }

        /// <summary>
        /// Each temperature setting keeps its allowed minimum and maximum in separate columns
        /// beside the current value.
        /// </summary>
        public double DhwComfortTemp_Min { get; set; }
        public double DhwComfortTemp_Max { get; set; }
        public double DhwComfortTemp_Value { get; set; }

        public bool AutomaticThermoregulation { get; set; }
        public bool FromBsd { get; set; }
        public bool FlameSensor { get; set; }
        public bool DhwDisabled { get; set; }
        public bool HeatingPumpOn { get; set; }
        /// <summary>
        /// Nullable, so a missing storage temperature stays null and does not read as zero.
        /// </summary>
        public decimal? DhwStorageTemperature { get; set; }
        public bool DhwBoilerPresent { get; set; }

        public eHybridMode HybridMode { get; set; }
        public string AllowedHybridModes { get; set; }

        public eHybridTankChargeMode HybridTankChargeMode { get; set; }
        public string AllowedHybridTankChargeModes { get; set; }

        public bool HeatingPumpQuiet { get; set; }
        public bool HeatingPumpBoostDhw { get; set; }
        public bool HeatingPumpResistorOn { get; set; }

        public double DhwTimeProgComfortTemp_Min { get; set; }
        public double DhwTimeProgComfortTemp_Max { get; set; }
        public double DhwTimeProgComfortTemp_Value { get; set; }

        public double DhwTimeProgEconomyTemp_Min { get; set; }
        public double DhwTimeProgEconomyTemp_Max { get; set; }
        public double DhwTimeProgEconomyTemp_Value { get; set; }

        public bool HybridQuiet { get; set; }

        #endregion
    }
}
