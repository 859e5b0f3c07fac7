/*
 * Remote plant state: plant, Dhw, hybrid and tank-charge modes as option variables, Dhw set
 * points, outside and storage temperatures, weather, measurement system, holiday end, FlameSensor
 * and HeatingPumpOn flags, and per-zone data keyed by int. The constructor creates the option
 * variables and the zone map, so a new instance can be filled in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class PlantDataDTO
    {
        public PlantDataDTO()
        {
            PlantMode = new OptionVariableDTO();
            DhwMode = new OptionVariableDTO();
            HybridMode = new OptionVariableDTO();
            HybridTankChargeMode = new OptionVariableDTO();
            // DhwComfortTemp and the two DhwTimeProg temperatures are not created here and start
            // null; DataContractSerializer runs no constructor, so with it any member missing from
            // the payload is null too.
            ZoneData = new Dictionary<int, ZoneDataDTO>();
        }

        [DataMember]
        public string GatewayId { get; set; }

        [DataMember]
        public OptionVariableDTO PlantMode { get; set; }

        [DataMember]
        public OptionVariableDTO DhwMode { get; set; }

        [DataMember]
        public OptionVariableDTO HybridMode { get; set; }

        [DataMember]
        public OptionVariableDTO HybridTankChargeMode { get; set; }

        [DataMember]
        public NumericVariableDTO DhwComfortTemp { get; set; }

        /// <summary>
        /// Nullable here, so a missing reading is null rather than 0, unlike the plain decimals in
        /// BsbPlantDataDTO.
        /// </summary>
        [DataMember]
        public decimal? OutsideTemp { get; set; }

        [DataMember]
        public bool AutomaticThermoregulation { get; set; }

        [DataMember]
        public decimal? DhwStorageTemperature { get; set; }

        [DataMember]
        public NumericVariableDTO DhwTimeProgComfortTemp { get; set; }

        [DataMember]
        public NumericVariableDTO DhwTimeProgEconomyTemp { get; set; }

        [DataMember]
        public eWeatherDTO Weather { get; set; }

        [DataMember]
        public eMeasurementSystemDTO MeasurementSystem { get; set; }

        /// <summary>
        /// Null when no holiday end is set.
        /// </summary>
        [DataMember]
        public DateTime? HolidayUntil { get; set; }

        [DataMember]
        public bool FlameSensor { get; set; }

        [DataMember]
        public bool HeatingPumpOn { get; set; }

        [DataMember]
        public Dictionary<int, ZoneDataDTO> ZoneData { get; set; }
    }
}
