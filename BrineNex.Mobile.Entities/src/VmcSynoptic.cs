/*
 * Database entity holding one gateway's VMC snapshot. It stores humidity, COV and energy source
 * for each of six zones, air temperatures around the unit, and two pairs of unit sensor readings.
 * The gateway id alone is the primary key. VmcHelper.GetVmcZones reads the six energy sources to
 * find VMC-fed zones.
 */
using System;
using SQLite.Repos;
using UtilsLite;


namespace BrineNex.Mobile.Entities
{
    public class VmcSynoptic : IEntity, IValidatable, ICloneable
    {
        /// <summary>
        /// Performs no checks, so any combination of values passes, including a null gateway id.
        /// </summary>
        public void Validate()
        {
        }

        /// <summary>
        /// Explicit implementation keyed by the gateway id only.
        /// </summary>
        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public DateTime LastUpdate { get; set; }

        public string GatewayId { get; set; }

        /// <summary>
        /// Zone readings are nullable, so a zone without a reading stays null instead of reading as
        /// zero.
        /// </summary>
        public double? Zone1Humidity { get; set; }

        public double? Zone2Humidity { get; set; }

        public double? Zone3Humidity { get; set; }

        public double? Zone4Humidity { get; set; }

        public double? Zone5Humidity { get; set; }

        public double? Zone6Humidity { get; set; }

        public double? Zone1Cov { get; set; }

        public double? Zone2Cov { get; set; }

        public double? Zone3Cov { get; set; }

        public double? Zone4Cov { get; set; }

        public double? Zone5Cov { get; set; }

        public double? Zone6Cov { get; set; }

        /// <summary>
        /// A null energy source makes IsVmcZone return false for that zone.
        /// </summary>
        public eZoneEnergySource? Zone1EnergySource { get; set; }

        public eZoneEnergySource? Zone2EnergySource { get; set; }

        public eZoneEnergySource? Zone3EnergySource { get; set; }

        public eZoneEnergySource? Zone4EnergySource { get; set; }

        public eZoneEnergySource? Zone5EnergySource { get; set; }

        public eZoneEnergySource? Zone6EnergySource { get; set; }

        public double? ExternalAirTemp { get; set; }

        public double? EjectedAirTemp { get; set; }

        public double? InletAirTemp { get; set; }

        public double? OutletAirTemp { get; set; }

        /// <summary>
        /// Unlike the zone readings, the unit sensor fields below are not nullable and default to
        /// zero.
        /// </summary>
        public int AirPlusSensorNumber { get; set; }

        public double VmcHumiditySensor1 { get; set; }

        public double VmcHumiditySensor2 { get; set; }

        public double VmcCovSensor1 { get; set; }

        public double VmcCovSensor2 { get; set; }

        /// <summary>
        /// Field-by-field copy. Every member is a value type, nullable value type or string, so the
        /// clone shares no mutable state with this instance.
        /// </summary>
        public object Clone()
        {
            var clonedObj = new VmcSynoptic
            {
                GatewayId = this.GatewayId, 

                Zone1Humidity = this.Zone1Humidity,
                Zone2Humidity = this.Zone2Humidity,
                Zone3Humidity = this.Zone3Humidity,
                Zone4Humidity = this.Zone4Humidity,
                Zone5Humidity = this.Zone5Humidity,
                Zone6Humidity = this.Zone6Humidity,

                Zone1Cov = this.Zone1Cov,
                Zone2Cov = this.Zone2Cov,
                Zone3Cov = this.Zone3Cov,
                Zone4Cov = this.Zone4Cov,
                Zone5Cov = this.Zone5Cov,
                Zone6Cov = this.Zone6Cov,

                Zone1EnergySource = this.Zone1EnergySource,
                Zone2EnergySource = this.Zone2EnergySource,
                Zone3EnergySource = this.Zone3EnergySource,
                Zone4EnergySource = this.Zone4EnergySource,
                Zone5EnergySource = this.Zone5EnergySource,
                Zone6EnergySource = this.Zone6EnergySource,

                ExternalAirTemp = this.ExternalAirTemp,
                EjectedAirTemp = this.EjectedAirTemp,
                InletAirTemp = this.InletAirTemp,
                OutletAirTemp = this.OutletAirTemp,
                
                AirPlusSensorNumber = this.AirPlusSensorNumber,
                VmcHumiditySensor1 = this.VmcHumiditySensor1,
                VmcHumiditySensor2 = this.VmcHumiditySensor2,
                VmcCovSensor1 = this.VmcCovSensor1,
                VmcCovSensor2 = this.VmcCovSensor2,

                LastUpdate = this.LastUpdate
            };

            return clonedObj;
        }
    }
}
