/*
 * Registers with EnumMapper one conversion function per ordered pair of enum types, mostly between
 * the communication-model DTO enums and the app's own enums, plus a few conversions between app
 * enums used for chart series and periods. Each function is a closure over an int-to-int table.
 * Same fills that table with identity entries over inclusive ranges, Pairs builds it from explicit
 * source/target pairs, and Inverse flips an existing table so one static table can serve both
 * directions. Map turns a table into the registered function, which looks up the source's integer
 * value and returns the caller's default when there is no entry. The functions are registered only
 * when Load runs.
 */
using System;
using System.Collections.Generic;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Presentation.Heating.Consumptions;
using UtilsLite;

namespace BrineNex.Mobile
{
    /// <summary>
    /// The class holds no state besides the two static tables, which are built before Load first
    /// runs. Each mapping direction is registered separately, so a pair of enums converts both ways
    /// only where both registrations appear.
    /// </summary>
    public static class EnumMapperLoader
    {
        /// <summary>
        /// Interleaved DTO/entity numbers for menu items; for example, DTO 63 becomes entity 5 and
        /// DTO 23 becomes entity 18. Every target is distinct, which lets Inverse rebuild the exact
        /// reverse for the entity-to-DTO registration.
        /// </summary>
        private static readonly Dictionary<int, int> MenuItemDtoToEntity = Pairs(
            23, 18, 24, 19, 63, 5, 64, 4, 65, 2, 66, 1, 75, 3, 76, 24,
            87, 6, 88, 7, 116, 20, 117, 21, 118, 22, 131, 23, 162, 9, 191, 8,
            221, 10, 222, 11, 223, 12, 224, 13, 225, 14, 251, 15, 252, 16, 269, 17);

        /// <summary>
        /// DTO kinds 1 to 10 keep their numbers and 18 to 25 shift down to 11 to 18. DTO values 11
        /// to 17 have no entry, so converting them yields the caller's default.
        /// </summary>
        private static readonly Dictionary<int, int> SequenceKindDtoToEntity = Pairs(
            1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8, 8, 9, 9, 10, 10,
            18, 11, 19, 12, 20, 13, 21, 14, 22, 15, 23, 16, 24, 17, 25, 18);

        public static void Load()
        {
            // Same(1, 24) passes 1 through 24 unchanged. A source of 0 or 25 has no entry, so the
            // supplied default comes back instead.
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eActionKindDTO, eActionKind>(Same<Common.Communications.Models.eActionKindDTO, eActionKind>(1, 24));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eBoilerVersionDTO, eBoilerVersion>(Same<Common.Communications.Models.eBoilerVersionDTO, eBoilerVersion>(0, 5));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eCurrencyDTO, eCurrency>(Same<Common.Communications.Models.eCurrencyDTO, eCurrency>(1, 20));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eDhwModeDTO, eDhwMode>(Same<Common.Communications.Models.eDhwModeDTO, eDhwMode>(0, 5));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eEnergyAccountPeriodDTO, eEnergyAccountPeriod>(Same<Common.Communications.Models.eEnergyAccountPeriodDTO, eEnergyAccountPeriod>(1, 4));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eEnergyUsageDTO, eEnergyUsage>(Same<Common.Communications.Models.eEnergyUsageDTO, eEnergyUsage>(1, 25));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eGasEnergyUnitDTO, BrineNex.Common.UnitOfMeasures.eGasEnergyUnit>(Same<Common.Communications.Models.eGasEnergyUnitDTO, BrineNex.Common.UnitOfMeasures.eGasEnergyUnit>(0, 7));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eGasTypeDTO, eGasType>(Same<Common.Communications.Models.eGasTypeDTO, eGasType>(0, 4));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eGwLinkTypeDTO, eGwLinkType>(Same<Common.Communications.Models.eGwLinkTypeDTO, eGwLinkType>(1, 3));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eGwSystemTypeDTO, eGwSystemType>(Same<Common.Communications.Models.eGwSystemTypeDTO, eGwSystemType>(1, 5));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eHpSystemHydraulicSchemeDTO, eHpSystemHydraulicScheme>(Same<Common.Communications.Models.eHpSystemHydraulicSchemeDTO, eHpSystemHydraulicScheme>(0, 5));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eHybridSystemHybridModeDTO, eHybridMode>(Same<Common.Communications.Models.eHybridSystemHybridModeDTO, eHybridMode>(0, 2));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eHybridSystemHydraulicSchemeDTO, eHybridSystemHydraulicScheme>(Same<Common.Communications.Models.eHybridSystemHydraulicSchemeDTO, eHybridSystemHydraulicScheme>(0, 2));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eHybridTankChargeModeDTO, eHybridTankChargeMode>(Same<Common.Communications.Models.eHybridTankChargeModeDTO, eHybridTankChargeMode>(0, 2));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eMeasurementSystemDTO, eMeasurementSystem>(Same<Common.Communications.Models.eMeasurementSystemDTO, eMeasurementSystem>(0, 1));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eMenuItemDTO, eMenuItem>(Map<Common.Communications.Models.eMenuItemDTO, eMenuItem>(MenuItemDtoToEntity));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eProgIdDTO, eProgId>(Same<Common.Communications.Models.eProgIdDTO, eProgId>(1, 16));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eSequenceKindDTO, eSequenceKind>(Map<Common.Communications.Models.eSequenceKindDTO, eSequenceKind>(SequenceKindDtoToEntity));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eSequencePeriodDTO, eSequencePeriod>(Same<Common.Communications.Models.eSequencePeriodDTO, eSequencePeriod>(1, 4));
            // Two ranges: 0 to 8 and 128 to 136 map to themselves, while any value from 9 to 127
            // falls back to the default.
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eWeatherDTO, eWeather>(Same<Common.Communications.Models.eWeatherDTO, eWeather>(0, 8, 128, 136));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.eWeatherProviderDTO, eWeatherProvider>(Same<Common.Communications.Models.eWeatherProviderDTO, eWeatherProvider>(0, 2));
            EnumMapper.RegisterMappingFunc<Common.Communications.Models.Remote.eBsbZoneModeDTO, eBsbZoneMode>(Same<Common.Communications.Models.Remote.eBsbZoneModeDTO, eBsbZoneMode>(0, 3));
            // Reverse of the gas energy unit registration above, over the same range 0 to 7, so a
            // round trip returns the starting value.
            EnumMapper.RegisterMappingFunc<Common.UnitOfMeasures.eGasEnergyUnit, Common.Communications.Models.eGasEnergyUnitDTO>(Same<Common.UnitOfMeasures.eGasEnergyUnit, Common.Communications.Models.eGasEnergyUnitDTO>(0, 7));
            EnumMapper.RegisterMappingFunc<Common.UnitOfMeasures.eGasGenre, eGasType>(Same<Common.UnitOfMeasures.eGasGenre, eGasType>(0, 4));
            EnumMapper.RegisterMappingFunc<eMeasurementSystem, Common.Communications.Models.eMeasurementSystemDTO>(Same<eMeasurementSystem, Common.Communications.Models.eMeasurementSystemDTO>(0, 1));
            EnumMapper.RegisterMappingFunc<eActionKind, Common.Communications.Models.eActionKindDTO>(Same<eActionKind, Common.Communications.Models.eActionKindDTO>(1, 24));
            EnumMapper.RegisterMappingFunc<eBoilerVersion, Common.Communications.Models.eBoilerVersionDTO>(Same<eBoilerVersion, Common.Communications.Models.eBoilerVersionDTO>(0, 5));
            EnumMapper.RegisterMappingFunc<eBrand, Common.Communications.Models.eBrandDTO>(Same<eBrand, Common.Communications.Models.eBrandDTO>(1, 6));
            EnumMapper.RegisterMappingFunc<eBsbZoneMode, Common.Communications.Models.Remote.eBsbZoneModeDTO>(Same<eBsbZoneMode, Common.Communications.Models.Remote.eBsbZoneModeDTO>(0, 3));
            EnumMapper.RegisterMappingFunc<eCurrency, Common.Communications.Models.eCurrencyDTO>(Same<eCurrency, Common.Communications.Models.eCurrencyDTO>(1, 20));
            EnumMapper.RegisterMappingFunc<eDhwMode, Common.Communications.Models.eDhwModeDTO>(Same<eDhwMode, Common.Communications.Models.eDhwModeDTO>(0, 5));
            EnumMapper.RegisterMappingFunc<eEnergyAccountPeriod, Common.Communications.Models.eEnergyAccountPeriodDTO>(Same<eEnergyAccountPeriod, Common.Communications.Models.eEnergyAccountPeriodDTO>(1, 4));
            EnumMapper.RegisterMappingFunc<eEnergyUsage, Common.Communications.Models.eEnergyUsageDTO>(Same<eEnergyUsage, Common.Communications.Models.eEnergyUsageDTO>(1, 25));
            // The phone's crossings, Enter and Exit (In and Out for a plant gone from the account), are
            // the cloud's DEVICE_COMMUNITY_ENTER (2) and _EXIT (3); the other events are the cloud's of
            // the same name (AWAY, TOGETHER, LIKELY_AWAY, LIKELY_HOME, NONE, SET_MANUAL).
            EnumMapper.RegisterMappingFunc<eGeofenceEvent, Common.Communications.Models.eGeofenceEventDTO>(Map<eGeofenceEvent, Common.Communications.Models.eGeofenceEventDTO>(Pairs(
                15, 2, 16, 3, 5, 2, 6, 3, 8, 1, 12, 2, 13, 3, 14, 4, 17, 5, 18, 6, 19, 0, 21, 7)));
            EnumMapper.RegisterMappingFunc<eGasType, Common.Communications.Models.eGasTypeDTO>(Same<eGasType, Common.Communications.Models.eGasTypeDTO>(0, 4));
            EnumMapper.RegisterMappingFunc<eGasType, Common.UnitOfMeasures.eGasGenre>(Same<eGasType, Common.UnitOfMeasures.eGasGenre>(0, 4));
            EnumMapper.RegisterMappingFunc<eGwLinkType, Common.Communications.Models.eGwLinkTypeDTO>(Same<eGwLinkType, Common.Communications.Models.eGwLinkTypeDTO>(1, 3));
            EnumMapper.RegisterMappingFunc<eGwSystemType, Common.Communications.Models.eGwSystemTypeDTO>(Same<eGwSystemType, Common.Communications.Models.eGwSystemTypeDTO>(1, 5));
            EnumMapper.RegisterMappingFunc<eHpSystemHydraulicScheme, Common.Communications.Models.eHpSystemHydraulicSchemeDTO>(Same<eHpSystemHydraulicScheme, Common.Communications.Models.eHpSystemHydraulicSchemeDTO>(0, 5));
            EnumMapper.RegisterMappingFunc<eHybridMode, Common.Communications.Models.eHybridSystemHybridModeDTO>(Same<eHybridMode, Common.Communications.Models.eHybridSystemHybridModeDTO>(0, 2));
            EnumMapper.RegisterMappingFunc<eHybridSystemHydraulicScheme, Common.Communications.Models.eHybridSystemHydraulicSchemeDTO>(Same<eHybridSystemHydraulicScheme, Common.Communications.Models.eHybridSystemHydraulicSchemeDTO>(0, 2));
            EnumMapper.RegisterMappingFunc<eHybridTankChargeMode, Common.Communications.Models.eHybridTankChargeModeDTO>(Same<eHybridTankChargeMode, Common.Communications.Models.eHybridTankChargeModeDTO>(0, 2));
            // Because the menu item targets are distinct, each entity 1 to 24 maps back to exactly
            // one DTO value; for example, entity 5 becomes DTO 63.
            EnumMapper.RegisterMappingFunc<eMenuItem, Common.Communications.Models.eMenuItemDTO>(Map<eMenuItem, Common.Communications.Models.eMenuItemDTO>(Inverse(MenuItemDtoToEntity)));
            EnumMapper.RegisterMappingFunc<eProgId, Common.Communications.Models.eProgIdDTO>(Same<eProgId, Common.Communications.Models.eProgIdDTO>(1, 16));
            EnumMapper.RegisterMappingFunc<eSequenceKind, Common.Communications.Models.eSequenceKindDTO>(Map<eSequenceKind, Common.Communications.Models.eSequenceKindDTO>(Inverse(SequenceKindDtoToEntity)));
            // Kind 4 has no entry and yields the default. Kinds 5 to 10 move down by one (5
            // becomes 4, 10 becomes 9), and kinds 11 to 18 become 18 to 25.
            EnumMapper.RegisterMappingFunc<eSequenceKind, eEnergyUsage>(Map<eSequenceKind, eEnergyUsage>(Pairs(
                1, 1, 2, 2, 3, 3, 5, 4, 6, 5, 7, 6, 8, 7, 9, 8, 10, 9,
                11, 18, 12, 19, 13, 20, 14, 21, 15, 22, 16, 23, 17, 24, 18, 25)));
            // Many kinds share a series value (1, 5, 6 and 7 all give 0), so this table has no
            // inverse. Source 32767 maps to 4, and kinds missing from the list fall back to the
            // default.
            EnumMapper.RegisterMappingFunc<eSequenceKind, eChartSeries>(Map<eSequenceKind, eChartSeries>(Pairs(
                1, 0, 2, 1, 3, 2, 4, 3, 5, 0, 6, 0, 7, 0, 8, 1, 9, 1, 10, 1,
                11, 0, 12, 2, 13, 0, 14, 1, 15, 0, 16, 1, 17, 0, 18, 1, 32767, 4)));
            EnumMapper.RegisterMappingFunc<eSequencePeriod, Common.Communications.Models.eSequencePeriodDTO>(Same<eSequencePeriod, Common.Communications.Models.eSequencePeriodDTO>(1, 4));
            // Period 1 gives chart period 2, 3 gives 1 and 4 gives 0. Period 2 has no entry, so
            // the caller's default is returned.
            EnumMapper.RegisterMappingFunc<eSequencePeriod, eChartPeriod>(Map<eSequencePeriod, eChartPeriod>(Pairs(1, 2, 3, 1, 4, 0)));
            EnumMapper.RegisterMappingFunc<eVirtHeatRequestMode, Common.Communications.Models.Remote.eVirtHeatRequestModeDTO>(Same<eVirtHeatRequestMode, Common.Communications.Models.Remote.eVirtHeatRequestModeDTO>(0, 2));
            EnumMapper.RegisterMappingFunc<eVirtThermoregModeCool, Common.Communications.Models.Remote.eVirtThermoregModeCoolDTO>(Same<eVirtThermoregModeCool, Common.Communications.Models.Remote.eVirtThermoregModeCoolDTO>(0, 2));
            EnumMapper.RegisterMappingFunc<eVirtThermoregModeHeat, Common.Communications.Models.Remote.eVirtThermoregModeHeatDTO>(Same<eVirtThermoregModeHeat, Common.Communications.Models.Remote.eVirtThermoregModeHeatDTO>(0, 4));
            EnumMapper.RegisterMappingFunc<eWeather, Common.Communications.Models.eWeatherDTO>(Same<eWeather, Common.Communications.Models.eWeatherDTO>(0, 8, 128, 136));
            EnumMapper.RegisterMappingFunc<eWeatherProvider, Common.Communications.Models.eWeatherProviderDTO>(Same<eWeatherProvider, Common.Communications.Models.eWeatherProviderDTO>(0, 2));
            EnumMapper.RegisterMappingFunc<eChartPeriod, eSequencePeriod>(Map<eChartPeriod, eSequencePeriod>(Pairs(0, 4, 1, 3, 2, 1)));
        }

        // Maps every value inside the inclusive first/last bound pairs onto the same number.
        private static Func<TSource, TTarget, TTarget> Same<TSource, TTarget>(params int[] bounds)
            where TSource : struct, Enum
            where TTarget : struct, Enum
        {
            // The table starts empty, so values outside every range have no entry and take the
            // default path in Map.
            var table = new Dictionary<int, int>();
            // Bounds are read two at a time as first/last. An odd count leaves the final number
            // unused.
            for (int i = 0; i + 1 < bounds.Length; i += 2)
            {
                // Both ends are inclusive. If first exceeds last, the range adds nothing, and
                // overlapping ranges just rewrite the same identity entries.
                for (int value = bounds[i]; value <= bounds[i + 1]; value++)
                {
                    table[value] = value;
                }
            }
            // Identity ranges reuse the general lookup, so Same and Pairs tables behave alike,
            // including the default on a miss.
            return Map<TSource, TTarget>(table);
        }

        /// <summary>
        /// The returned closure keeps a reference to the given dictionary rather than a copy, so
        /// every lookup reads that same instance. The second argument it receives is the value
        /// returned when the source has no entry.
        /// </summary>
        private static Func<TSource, TTarget, TTarget> Map<TSource, TTarget>(Dictionary<int, int> table)
            where TSource : struct, Enum
            where TTarget : struct, Enum
        {
            return (source, defaultValue) =>
            {
                int target;
                // Convert.ToInt32 reads the enum's underlying numeric value, which is the key all
                // the tables use.
                if (table.TryGetValue(Convert.ToInt32(source), out target))
                {
                    // Enum.ToObject accepts any integer without checking that TTarget declares it.
                    // A table target that TTarget does not name would come back as an undeclared
                    // enum value rather than the default.
                    return (TTarget)Enum.ToObject(typeof(TTarget), target);
                }
                // Unlisted sources do not throw; they resolve to whatever default the caller
                // passed in.
                return defaultValue;
            };
        }

        // Builds a table from interleaved source/target values.
        private static Dictionary<int, int> Pairs(params int[] pairs)
        {
            var table = new Dictionary<int, int>();
            // Reads the arguments as source, target, source, target. With an odd count, the last
            // source has no partner and is dropped.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                // A repeated source key is overwritten, so the later pair wins.
                table[pairs[i]] = pairs[i + 1];
            }
            return table;
        }

        /// <summary>
        /// Produces a new dictionary and leaves the input unchanged.
        /// </summary>
        private static Dictionary<int, int> Inverse(Dictionary<int, int> table)
        {
            var inverse = new Dictionary<int, int>();
            foreach (var pair in table)
            {
                // If several keys share a value, whichever key is enumerated last wins. Both
                // static tables passed here have distinct targets, so their inverses are exact.
                inverse[pair.Value] = pair.Key;
            }
            return inverse;
        }
    }
}
