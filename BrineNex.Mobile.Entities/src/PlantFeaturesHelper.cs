using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities.Infrastructure;

namespace BrineNex.Mobile.Entities
{
    /// <summary>
    /// The data items a plant can be asked for: those DataItemHelper places on the plant or on a
    /// zone and gives a semantic, less those of the equipment the plant's features say it lacks.
    /// </summary>
    public static class PlantFeaturesHelper
    {
        private static readonly eDataItemId[] ms_knownItems = ((eDataItemId[])Enum.GetValues(typeof(eDataItemId)))
            .Where(_IsPlacedOnPlantOrZone)
            .ToArray();

        public static IEnumerable<eDataItemId> RequestableItems(this PlantFeatures features)
        {
            return ms_knownItems.Where(item => _IsSupported(item, features));
        }

        /// <summary>
        /// BSB plants have none of the extra equipment: their items are the plain plant and zone
        /// ones.
        /// </summary>
        public static IEnumerable<eDataItemId> BsbRequestableItems(this PlantFeatures features)
        {
            return ms_knownItems.Where(item => _Equipment(item) == null);
        }

        private static bool _IsPlacedOnPlantOrZone(eDataItemId item)
        {
            try
            {
                item.HasZone();
                item.Semantic();
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }
        }

        private static bool _IsSupported(eDataItemId item, PlantFeatures features)
        {
            var equipment = _Equipment(item);
            return equipment == null || equipment(features);
        }

        /// <summary>
        /// The feature an item needs, or null for an item every plant has.
        /// </summary>
        private static Func<PlantFeatures, bool> _Equipment(eDataItemId item)
        {
            var name = item.ToString();
            if (name.StartsWith("Slp"))
                return f => f.HasSlp == true;
            if (name.StartsWith("Vmc"))
                return f => f.HasVmc;
            if (name.StartsWith("Buffer"))
                return f => f.BufferTimeProgAvailable;
            if (name.StartsWith("Virt"))
                return f => f.HasVirtualZones;
            if (name.StartsWith("PreHeating"))
                return f => f.PreHeatingSupported;
            switch (item)
            {
                case eDataItemId.HybridMode:
                case eDataItemId.HybridTankChargeMode:
                case eDataItemId.IsQuite:
                    return f => f.IsHybridSystem;
                case eDataItemId.ZoneFireplace:
                    return f => f.HasFireplace;
                case eDataItemId.ZoneName:
                    return f => f.HasZoneNames;
                case eDataItemId.IsZonePilotOn:
                    return f => f.IsPilotSupported;
                case eDataItemId.AutomaticThermoregulation:
                    return f => f.HasAutomaticThermoregulation;
            }
            return null;
        }

        /// <summary>
        /// Heat pumps and hybrids use electricity; boilers and hybrids use gas.
        /// </summary>
        public static bool UseElectricity(this PlantFeatures features)
        {
            return features.IsHpSystemForConsumptions() || features.IsHybridSystemForConsumptions();
        }

        public static bool UseGas(this PlantFeatures features)
        {
            return !features.IsHpSystemForConsumptions();
        }
    }
}
