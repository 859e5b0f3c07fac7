/*
 * Describes what a plant has and supports as a flat set of flags, with its zone list and weather
 * provider, all serialized under short member names set by DataMember(Name). Those names form the
 * contract, so renaming a property is harmless but changing a Name breaks readers on the other
 * side. No property is computed from another: each flag is set on its own. Most flags are plain
 * bools, while a few are nullable and can report null as well as true or false.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrineNex.Common.Communications.Models.Remote
{
    [DataContract]
    public class RemotePlantFeaturesDTO
    {
        /// <summary>
        /// Holds the same ZoneDTO items as RemotePlantDTO.Zones. It stays null when the payload has
        /// no zones member, because nothing here creates the list.
        /// </summary>
        [DataMember(Name = "zones")]
        public List<ZoneDTO> Zones { get; set; }

        [DataMember(Name = "solar")]
        public bool HasSolar { get; set; }

        [DataMember(Name = "convBoiler")]
        public bool HasConventionalBoiler { get; set; }

        [DataMember(Name = "commBoiler")]
        public bool HasCommercialBoiler { get; set; }

        [DataMember(Name = "hpSys")]
        public bool IsHpSystem { get; set; }

        [DataMember(Name = "hybridSys")]
        public bool IsHybridSystem { get; set; }

        [DataMember(Name = "cascadeSys")]
        public bool IsCascadeSystem { get; set; }

        /// <summary>
        /// Nullable, unlike most flags here: null stays distinct from false, so readers must handle
        /// three states.
        /// </summary>
        [DataMember(Name = "dhwProgSupported")]
        public bool? IsDhwProgSupported { get; set; }

        [DataMember(Name = "virtualZones")]
        public bool HasVirtualZones { get; set; }

        [DataMember(Name = "hasVmc")]
        public bool HasVmc { get; set; }

        [DataMember(Name = "extendedTimeProg")]
        public bool HasExtendedTimeProg { get; set; }

        [DataMember(Name = "hasBoiler")]
        public bool HasBoiler { get; set; }

        [DataMember(Name = "pilotSupported")]
        public bool IsPilotSupported { get; set; }

        [DataMember(Name = "isVmcR2")]
        public bool IsVmcR2 { get; set; }

        [DataMember(Name = "isEvo2")]
        public bool IsEvo2 { get; set; }

        /// <summary>
        /// One of a run of nullable Dhw flags. Test HasValue before reading Value, since reading
        /// Value on null throws InvalidOperationException.
        /// </summary>
        [DataMember(Name = "dhwHidden")]
        public bool? IsDhwHidden { get; set; }

        [DataMember(Name = "dhwBoilerPresent")]
        public bool? IsDhwBoilerPresent { get; set; }

        [DataMember(Name = "dhwModeChangeable")]
        public bool? IsDhwModeChangeable { get; set; }

        [DataMember(Name = "hvInputOff")]
        public bool? IsHvInputOff { get; set; }

        [DataMember(Name = "autoThermoReg")]
        public bool HasAutomaticThermoregulation { get; set; }

        [DataMember(Name = "hasMetering")]
        public bool HasMetering { get; set; }

        /// <summary>
        /// When unset it keeps the enum default, NONE (0).
        /// </summary>
        [DataMember(Name = "weatherProvider")]
        public eWeatherProviderDTO WeatherProvider { get; set; }

        [DataMember(Name = "hasFireplace")]
        public bool HasFireplace { get; set; }

        [DataMember(Name = "hasSlp")]
        public bool? HasSlp { get; set; }

        [DataMember(Name = "hasEm20")]
        public bool HasEm20 { get; set; }

        [DataMember(Name = "hasTwoCoolingTemp")]
        public bool HasTwoCoolingTemp { get; set; }

        [DataMember(Name = "bmsActive")]
        public bool? BmsActive { get; set; }

        /// <summary>
        /// Independent of IsCascadeSystem and IsHpSystem. The class never derives one of these
        /// flags from another.
        /// </summary>
        [DataMember(Name = "hpCascadeSys")]
        public bool IsHpCascadeSystem { get; set; }

        /// <summary>
        /// A nullable integer whose meaning this class does not define; null is kept apart from 0.
        /// </summary>
        [DataMember(Name = "hpCascadeConfig")]
        public int? HpCascadeConfig { get; set; }

        [DataMember(Name = "bufferTimeProgAvailable")]
        public bool BufferTimeProgAvailable { get; set; }

        [DataMember(Name = "distinctHeatCoolSetpoints")]
        public bool HasDistinctHeatCoolSetpoints { get; set; }

        [DataMember(Name = "hasZoneNames")]
        public bool HasZoneNames { get; set; }

        [DataMember(Name = "preHeatingSupported")]
        public bool PreHeatingSupported { get; set; }

        [DataMember(Name = "zigbeeActive")]
        public bool ZigbeeActive { get; set; }
    }
}
