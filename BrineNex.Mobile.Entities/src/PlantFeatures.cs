/*
 * Holds the capability flags reported for one plant, as an entity keyed by GatewayId. DefaultFor
 * creates a record with only the id set. Boolean flags start false and nullable flags start null,
 * so unknown and false stay distinct. Clone copies every settable property. The cascade
 * configuration number is read back as an enum through HpCascadeConfigAsEnum.
 */
namespace BrineNex.Mobile.Entities
{
    using System;

    using SQLite.Repos;

    using UtilsLite;
    using ICloneable = UtilsLite.ICloneable;
    using UtilsLite.Diagnostics;

    public class PlantFeatures : IEntity, IValidatable, ICloneable, IPlantFeatures, IBsbPlantFeatures
    {
        /// <summary>
        /// Requires a non-null plant; every flag keeps its default value, and WeatherProvider is
        /// the enum's zero value.
        /// </summary>
        public static PlantFeatures DefaultFor(Plant plant)
        {
            Check.That<PreCondition>().WithId("191001092430").IsNotNull(plant);
            return new PlantFeatures {GatewayId = plant.GatewayId};
        }

        #region Properties

        public string GatewayId { get; set; }

        public bool HasSolar { get; set; }
        public bool HasConventionalBoiler { get; set; }
        public bool HasCommercialBoiler { get; set; }
        public bool IsHpSystem { get; set; }
        public bool IsHybridSystem { get; set; }
        public bool IsCascadeSystem { get; set; }
        public bool HasVirtualZones { get; set; }
        public bool HasVmc { get; set; }
        public bool HasExtendedTimeProg { get; set; }
        public bool HasBoiler { get; set; }
        public bool IsPilotSupported { get; set; }
        public bool IsVmcR2 { get; set; }
        public bool IsEvo2 { get; set; }
        public bool HasAutomaticThermoregulation { get; set; }
        public bool HasMetering { get; set; }
        public eWeatherProvider WeatherProvider { get; set; }
        public bool HasFireplace { get; set; }
        /// <summary>
        /// These nullable flags have three states, and DefaultFor leaves them null, not false.
        /// </summary>
        public bool? IsDhwHidden { get; set; }
        public bool? IsDhwBoilerPresent { get; set; }
        public bool? IsDhwModeChangeable { get; set; }
        public bool? IsDhwProgSupported { get; set; }
        public bool? IsHvInputOff { get; set; }
        public bool? HasSlp { get; set; }
        public bool? BmsActive { get; set; }
        public bool HasEm20 { get; set; }
        public bool HasTwoCoolingTemp { get; set; }
        public bool IsHpCascadeSystem { get; set; }
        /// <summary>
        /// Stored as a raw number; HpCascadeConfigAsEnum converts it to the enum.
        /// </summary>
        public int? HpCascadeConfig { get; set; }
        public bool BufferTimeProgAvailable { get; set; }
        public bool HasDistinctHeatCoolSetpoints { get; set; }
        public bool HasZoneNames { get; set; }
        public bool PreHeatingSupported { get; set; }
        public bool ZigbeeActive { get; set; }

        #endregion Properties

        #region IValidatable impl

        /// <summary>
        /// Enforces no rule, so unlike the other gateway entities an empty GatewayId passes
        /// validation.
        /// </summary>
        public void Validate()
        {}

        #endregion IValidatable impl

        #region IEntity impl

        object IEntity.PrimaryKey
        {
            get { return GatewayId; }
        }

        public DateTime LastUpdate { get; set; }

        #endregion IEntity impl

        #region IBsbPlantFeatures impl

        /// <summary>
        /// Derived from two stored flags, so Clone does not copy it and it changes whenever either
        /// flag changes.
        /// </summary>
        public bool IsHybridEvo2
        {
            get { return IsHybridSystem && IsEvo2; }
        }

        #endregion IBsbPlantFeatures impl

        #region ICloneable impl

        /// <summary>
        /// Lists each settable property by hand, so a new property has to be added here too or the
        /// copy will lose it.
        /// </summary>
        public object Clone()
        {
            return new PlantFeatures
            {
                GatewayId = GatewayId,
                HasBoiler = HasBoiler,
                HasVirtualZones = HasVirtualZones,
                IsVmcR2 = IsVmcR2,
                IsDhwHidden = IsDhwHidden,
                HasVmc = HasVmc,
                HasConventionalBoiler = HasConventionalBoiler,
                HasCommercialBoiler = HasCommercialBoiler,
                IsHybridSystem = IsHybridSystem,
                IsDhwBoilerPresent = IsDhwBoilerPresent,
                IsHpSystem = IsHpSystem,
                HasMetering = HasMetering,
                IsEvo2 = IsEvo2,
                HasAutomaticThermoregulation = HasAutomaticThermoregulation,
                HasExtendedTimeProg = HasExtendedTimeProg,
                HasSolar = HasSolar,
                IsDhwProgSupported = IsDhwProgSupported,
                IsDhwModeChangeable = IsDhwModeChangeable,
                IsCascadeSystem = IsCascadeSystem,
                IsPilotSupported = IsPilotSupported,
                WeatherProvider = WeatherProvider,
                IsHvInputOff = IsHvInputOff,
                HasSlp = HasSlp,
                LastUpdate = LastUpdate,
                HasEm20 = HasEm20,
                HasTwoCoolingTemp = HasTwoCoolingTemp,
                IsHpCascadeSystem = IsHpCascadeSystem,
                HpCascadeConfig = HpCascadeConfig,
                BufferTimeProgAvailable = BufferTimeProgAvailable,
                HasDistinctHeatCoolSetpoints = HasDistinctHeatCoolSetpoints,
                HasFireplace = HasFireplace,
                BmsActive = BmsActive,
                HasZoneNames = HasZoneNames,
                PreHeatingSupported = PreHeatingSupported,
                ZigbeeActive = ZigbeeActive
        };
        }

        /// <summary>
        /// A null value is passed as -1, so it goes through the same ParseOrInvalid path as any
        /// stored number that is not a member.
        /// </summary>
        public eHpCascadeConfig HpCascadeConfigAsEnum()
        {
            return EnumHelper<eHpCascadeConfig>.ParseOrInvalid(HpCascadeConfig.GetValueOrDefault(-1));
        }
        #endregion ICloneable impl
    }
}
