using System;
using System.Collections.Generic;
using System.Linq;
using BrineNex.Common.Communications.Models;
using BrineNex.Common.Communications.Models.Remote;
using UtilsLite;

namespace BrineNex.Mobile
{
    /// <summary>
    /// Registers, at startup, a fixed table of values and display names for every option enum that
    /// the mobile layer and the communication DTO layer use. Each registration has the same shape:
    /// a flag, an ordered array of (value, name) pairs, and one extra value of the same enum that
    /// is kept out of the array.
    /// </summary>
    public static class EnumHelperLoader
    {
        /// <summary>
        /// Each call is independent and runs once per type, in the order written. If Load runs a
        /// second time, the outcome depends on how EnumHelper.Register treats a type it already
        /// holds, and that is not visible here.
        /// </summary>
        public static void Load()
        {
            // Display names come from ToString() on the boxed enum, so each name is exactly the
            // member identifier, for example "ON_OFF". Renaming a member changes its registered
            // name and anything keyed on that text. The Select keeps list order, so the array
            // order is the order written here.
            EnumHelper.Register(typeof(eActionKindDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eActionKindDTO.ON_OFF,
            	eActionKindDTO.WINTER_SUMMER,
            	eActionKindDTO.DHW_SET_TEMP,
            	eActionKindDTO.DHW_MODE,
            	eActionKindDTO.ZONE_ENABLE,
            	eActionKindDTO.MEASUREMENT_SYSTEM,
            	eActionKindDTO.VENT_FAN_SPEED,
            	eActionKindDTO.USER_SET_TEMP_HEATING,
            	eActionKindDTO.SLP_FUNCTION_STEP1,
            	eActionKindDTO.HOLIDAY_SPAN_TEMP,
            	eActionKindDTO.HOLIDAY_SPAN_HOURS,
            	eActionKindDTO.HOLIDAY_SPAN_ENABLE,
            	eActionKindDTO.POD_SET_OP_MODE,
            	eActionKindDTO.POD_SET_EMERGENCY_TEMP,
            	eActionKindDTO.POD_SET_DELTA_TEMP,
            	eActionKindDTO.POD_SET_TIME_PROTECTION,
            	eActionKindDTO.POD_SET_T3_LIMIT,
            	eActionKindDTO.POD_SET_SLP_OP_MODE,
            	eActionKindDTO.POD_SET_DELTA_TEMP_ANTIPENDULUM,
            	eActionKindDTO.POD_SET_TIME_PROTECT_ANTIPENDULUM,
            	eActionKindDTO.POD_SET_DEFROSTING_START,
            	eActionKindDTO.POD_SET_DEFROSTING_STOP,
            	eActionKindDTO.POD_SET_EXCH_ADAPT_MIN_TIME,
            	eActionKindDTO.POD_SET_MAX_TIME_DEFROSTING
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eActionKindDTO.NONE));
            // If two members of an enum share the same numeric value, ToString() may return either
            // name. The listed display strings then stop matching one to one.
            EnumHelper.Register(typeof(eBoilerVersionDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eBoilerVersionDTO.V1,
            	eBoilerVersionDTO.V2,
            	eBoilerVersionDTO.V2S,
            	eBoilerVersionDTO.V2S_MINUS,
            	eBoilerVersionDTO.V2S_NR,
            	eBoilerVersionDTO.V3
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eBoilerVersionDTO.INVALID));
            EnumHelper.Register(typeof(eBrandDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eBrandDTO.MIVIREL,
            	eBrandDTO.SYVONO,
            	eBrandDTO.RENTAVIA,
            	eBrandDTO.VELVORO,
            	eBrandDTO.MELDAREX,
            	eBrandDTO.STAR,
            	eBrandDTO.WARMHOMES
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eBrandDTO.NONE));
            // Others and USD come first and the rest follow alphabetically by code. This array
            // order is what gets registered, so reordering the list reorders any display that
            // follows it.
            EnumHelper.Register(typeof(eCurrencyDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eCurrencyDTO.Others,
            	eCurrencyDTO.USD,
            	eCurrencyDTO.ARS,
            	eCurrencyDTO.AUD,
            	eCurrencyDTO.BRL,
            	eCurrencyDTO.CNY,
            	eCurrencyDTO.CZK,
            	eCurrencyDTO.DKK,
            	eCurrencyDTO.EUR,
            	eCurrencyDTO.GBP,
            	eCurrencyDTO.HKD,
            	eCurrencyDTO.HUF,
            	eCurrencyDTO.INR,
            	eCurrencyDTO.JPY,
            	eCurrencyDTO.NOK,
            	eCurrencyDTO.NZD,
            	eCurrencyDTO.PLN,
            	eCurrencyDTO.RUB,
            	eCurrencyDTO.SEK,
            	eCurrencyDTO.TRY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eCurrencyDTO.Unknown));
            EnumHelper.Register(typeof(eDataItemKindDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eDataItemKindDTO.COMFORT,
            	eDataItemKindDTO.ECO,
            	eDataItemKindDTO.SENTRY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eDataItemKindDTO.NONE));
            EnumHelper.Register(typeof(eDhwModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eDhwModeDTO.COMFORT,
            	eDhwModeDTO.ECO,
            	eDhwModeDTO.SENTRY,
            	eDhwModeDTO.BOOST,
            	eDhwModeDTO.AUTO,
            	eDhwModeDTO.HYBRID
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eDhwModeDTO.INVALID));
            // TOTAL is the held-back value here. In the matching mobile enum,
            // eEnergyAccountPeriod, TOTAL is listed and NONE is held back instead. The two types
            // therefore do not register the same value set.
            EnumHelper.Register(typeof(eEnergyAccountPeriodDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eEnergyAccountPeriodDTO.LAST_MONTH,
            	eEnergyAccountPeriodDTO.LAST_YEAR,
            	eEnergyAccountPeriodDTO.LAST_13_MONTHLY_PERIODS,
            	eEnergyAccountPeriodDTO.LAST_3_YEARS
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eEnergyAccountPeriodDTO.TOTAL));
            EnumHelper.Register(typeof(eEnergyUsageDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eEnergyUsageDTO.CH,
            	eEnergyUsageDTO.CH2,
            	eEnergyUsageDTO.CH3,
            	eEnergyUsageDTO.CH4,
            	eEnergyUsageDTO.CH5,
            	eEnergyUsageDTO.CH6,
            	eEnergyUsageDTO.CH7,
            	eEnergyUsageDTO.CH8,
            	eEnergyUsageDTO.CH9,
            	eEnergyUsageDTO.CH10,
            	eEnergyUsageDTO.CH11,
            	eEnergyUsageDTO.CH12,
            	eEnergyUsageDTO.CH13,
            	eEnergyUsageDTO.CH14,
            	eEnergyUsageDTO.CH15,
            	eEnergyUsageDTO.CH16,
            	eEnergyUsageDTO.CH17,
            	eEnergyUsageDTO.CH18,
            	eEnergyUsageDTO.DHW,
            	eEnergyUsageDTO.CR,
            	eEnergyUsageDTO.CR2,
            	eEnergyUsageDTO.CR3,
            	eEnergyUsageDTO.CR4,
            	eEnergyUsageDTO.STD_BY,
            	eEnergyUsageDTO.TOTAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eEnergyUsageDTO.NONE));
            // Only three reset kinds are listed; NONE is the held-back value.
            EnumHelper.Register(typeof(eErrorEventKindDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eErrorEventKindDTO.AUTO_RESET,
            	eErrorEventKindDTO.HARD_RESET,
            	eErrorEventKindDTO.SOFT_RESET
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eErrorEventKindDTO.NONE));
            // A single-value list: ZONE_ENABLE is the only registered value and INVALID is held
            // back.
            EnumHelper.Register(typeof(eFuncStepTypeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eFuncStepTypeDTO.ZONE_ENABLE
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eFuncStepTypeDTO.INVALID));
            EnumHelper.Register(typeof(eGasEnergyUnitDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGasEnergyUnitDTO.M3,
            	eGasEnergyUnitDTO.ft3,
            	eGasEnergyUnitDTO.kWh,
            	eGasEnergyUnitDTO.MJ,
            	eGasEnergyUnitDTO.kcal,
            	eGasEnergyUnitDTO.MBTU,
            	eGasEnergyUnitDTO.kWhCalorific,
            	eGasEnergyUnitDTO.MJCalorific
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGasEnergyUnitDTO.Undefined));
            // Undefined is a listed, selectable value, while Invalid is the held-back one. Keep
            // the two apart when adding members.
            EnumHelper.Register(typeof(eGasTypeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGasTypeDTO.Liquid,
            	eGasTypeDTO.Oil,
            	eGasTypeDTO.Propane,
            	eGasTypeDTO.Natural,
            	eGasTypeDTO.Undefined
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGasTypeDTO.Invalid));
            EnumHelper.Register(typeof(eGeofenceEventDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGeofenceEventDTO.AWAY,
            	eGeofenceEventDTO.DEVICE_COMMUNITY_ENTER,
            	eGeofenceEventDTO.DEVICE_COMMUNITY_EXIT,
            	eGeofenceEventDTO.DEVICE_COMMUNITY_TOGETHER,
            	eGeofenceEventDTO.LIKELY_AWAY,
            	eGeofenceEventDTO.LIKELY_HOME,
            	eGeofenceEventDTO.SET_MANUAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGeofenceEventDTO.NONE));
            EnumHelper.Register(typeof(eGeonameKindDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGeonameKindDTO.POSITION_CLOSER_CITY_AREA,
            	eGeonameKindDTO.POSITION_CLOSER_CITY_CENTER,
            	eGeonameKindDTO.POSITION_DEEP_CITY_AREA,
            	eGeonameKindDTO.POSITION_DEEP_SUBURB,
            	eGeonameKindDTO.POSITION_INSIDE_CITY,
            	eGeonameKindDTO.POSITION_IN_THE_SUBURB
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGeonameKindDTO.NOT_USED));
            EnumHelper.Register(typeof(eGwLinkTypeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGwLinkTypeDTO.PROTOCOL_STANDARD,
            	eGwLinkTypeDTO.PROTOCOL_RAS,
            	eGwLinkTypeDTO.PROTOCOL_COMPAT_RAS
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGwLinkTypeDTO.NONE));
            EnumHelper.Register(typeof(eGwRegistrationFailureDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGwRegistrationFailureDTO.ALREADY_PRESENT,
            	eGwRegistrationFailureDTO.NO_RIGHT,
            	eGwRegistrationFailureDTO.WRONG_DEV_SN,
            	eGwRegistrationFailureDTO.WRONG_GW_SN,
            	eGwRegistrationFailureDTO.WRONG_UUID,
            	eGwRegistrationFailureDTO.WRONG_UUID2
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGwRegistrationFailureDTO.NONE));
            EnumHelper.Register(typeof(eGwResetTypeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGwResetTypeDTO.HARD_RESET,
            	eGwResetTypeDTO.LOST_AND_FOUND,
            	eGwResetTypeDTO.POWER_ON,
            	eGwResetTypeDTO.SOFIA_CHANGE,
            	eGwResetTypeDTO.TEST_RESET,
            	eGwResetTypeDTO.USER_REQUEST
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGwResetTypeDTO.NONE));
            // The system type names keep mixed casing, such as WInLAN. ToString() reproduces that
            // casing exactly in the display name.
            EnumHelper.Register(typeof(eGwSystemTypeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eGwSystemTypeDTO.HYBRID,
            	eGwSystemTypeDTO.WATER_HEATER,
            	eGwSystemTypeDTO.WInLAN,
            	eGwSystemTypeDTO.WInLAN_HTP,
            	eGwSystemTypeDTO.WInLAN_NOT_HTP
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eGwSystemTypeDTO.UNKNOWN));
            EnumHelper.Register(typeof(eHpSystemHydraulicSchemeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eHpSystemHydraulicSchemeDTO.TWO_TUBES,
            	eHpSystemHydraulicSchemeDTO.THREE_TUBES,
            	eHpSystemHydraulicSchemeDTO.FOUR_TUBES,
            	eHpSystemHydraulicSchemeDTO.TUBE_UF,
            	eHpSystemHydraulicSchemeDTO.TUBE_UF_T1,
            	eHpSystemHydraulicSchemeDTO.TUBE_UF_T2_UF
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eHpSystemHydraulicSchemeDTO.NONE));
            EnumHelper.Register(typeof(eHybridSystemHybridModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eHybridSystemHybridModeDTO.DHW_HP_CH_BOILER,
            	eHybridSystemHybridModeDTO.CH_HP_BOILER,
            	eHybridSystemHybridModeDTO.CH_NO_HP_BOILER
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eHybridSystemHybridModeDTO.INVALID));
            EnumHelper.Register(typeof(eHybridSystemHydraulicSchemeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eHybridSystemHydraulicSchemeDTO.TWO_TUBES,
            	eHybridSystemHydraulicSchemeDTO.THREE_TUBES,
            	eHybridSystemHydraulicSchemeDTO.FOUR_TUBES
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eHybridSystemHydraulicSchemeDTO.NONE));
            EnumHelper.Register(typeof(eHybridTankChargeModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eHybridTankChargeModeDTO.HP,
            	eHybridTankChargeModeDTO.BOILER,
            	eHybridTankChargeModeDTO.HP_T2_BOILER_T3
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eHybridTankChargeModeDTO.INVALID));
            EnumHelper.Register(typeof(eMeasurementSystemDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eMeasurementSystemDTO.METRIC,
            	eMeasurementSystemDTO.IMPERIAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eMeasurementSystemDTO.INVALID));
            // This is the largest list. The POINT_ICON_OUT_i_r_c members form a 10 by 7 grid, 0..9
            // by 0..6, which gives 70 entries. Any new member must be added here by hand or it
            // will not be registered. NOT_USED is held back.
            EnumHelper.Register(typeof(eMenuItemDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eMenuItemDTO.BACKGROUND,
            	eMenuItemDTO.BACKGROUND_ANIMATED,
            	eMenuItemDTO.BACKGROUND_AWAY_BLOB,
            	eMenuItemDTO.BACKGROUND_AWAY_VORTEX,
            	eMenuItemDTO.BACKGROUND_HIGH_TEMPERATURE,
            	eMenuItemDTO.BACKGROUND_LOW_TEMPERATURE,
            	eMenuItemDTO.BACKGROUND_REGULAR,
            	eMenuItemDTO.BACKGROUND_SUMMER,
            	eMenuItemDTO.CH_SET_1,
            	eMenuItemDTO.CH_SET_2,
            	eMenuItemDTO.CH_SET_3,
            	eMenuItemDTO.CH_SET_4,
            	eMenuItemDTO.CH_SET_5,
            	eMenuItemDTO.CH_SET_6,
            	eMenuItemDTO.COMMON,
            	eMenuItemDTO.DATE_TIME,
            	eMenuItemDTO.DATE_TIME_ICON,
            	eMenuItemDTO.DIRECT_ZONE,
            	eMenuItemDTO.DIRECT_ZONE_ECO_FROST,
            	eMenuItemDTO.DIRECT_ZONE_ECO_FROST_ICON,
            	eMenuItemDTO.DIRECT_ZONE_PROGRAM,
            	eMenuItemDTO.DIRECT_ZONE_PROGRAM_ICON,
            	eMenuItemDTO.DIRECT_ZONE_PROGRAM_ECO_FROST,
            	eMenuItemDTO.DIRECT_ZONE_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.DIRECT_ZONE_SUMMER,
            	eMenuItemDTO.DIRECT_ZONE_SUMMER_ICON,
            	eMenuItemDTO.DIRECT_ZONE_SUMMER_PROGRAM,
            	eMenuItemDTO.DIRECT_ZONE_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.DIRECT_ZONE_2,
            	eMenuItemDTO.DIRECT_ZONE_2_ECO_FROST,
            	eMenuItemDTO.DIRECT_ZONE_2_ECO_FROST_ICON,
            	eMenuItemDTO.DIRECT_ZONE_2_PROGRAM,
            	eMenuItemDTO.DIRECT_ZONE_2_PROGRAM_ICON,
            	eMenuItemDTO.DIRECT_ZONE_2_PROGRAM_ECO_FROST,
            	eMenuItemDTO.DIRECT_ZONE_2_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.DIRECT_ZONE_2_SUMMER,
            	eMenuItemDTO.DIRECT_ZONE_2_SUMMER_ICON,
            	eMenuItemDTO.DIRECT_ZONE_2_SUMMER_PROGRAM,
            	eMenuItemDTO.DIRECT_ZONE_2_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.DIRECT_ZONE_3,
            	eMenuItemDTO.DIRECT_ZONE_3_ECO_FROST,
            	eMenuItemDTO.DIRECT_ZONE_3_ECO_FROST_ICON,
            	eMenuItemDTO.DIRECT_ZONE_3_PROGRAM,
            	eMenuItemDTO.DIRECT_ZONE_3_PROGRAM_ICON,
            	eMenuItemDTO.DIRECT_ZONE_3_PROGRAM_ECO_FROST,
            	eMenuItemDTO.DIRECT_ZONE_3_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.DIRECT_ZONE_3_SUMMER,
            	eMenuItemDTO.DIRECT_ZONE_3_SUMMER_ICON,
            	eMenuItemDTO.DIRECT_ZONE_3_SUMMER_PROGRAM,
            	eMenuItemDTO.DIRECT_ZONE_3_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.DWH,
            	eMenuItemDTO.DWH_ECO,
            	eMenuItemDTO.DWH_ECO_ICON,
            	eMenuItemDTO.DWH_PROGRAM,
            	eMenuItemDTO.DWH_PROGRAM_ICON,
            	eMenuItemDTO.DWH_PROGRAM_ECO,
            	eMenuItemDTO.DWH_PROGRAM_ECO_ICON,
            	eMenuItemDTO.DWH_SUMMER,
            	eMenuItemDTO.DWH_SUMMER_ICON,
            	eMenuItemDTO.DWH_SUMMER_PROGRAM,
            	eMenuItemDTO.DWH_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.DWH_2,
            	eMenuItemDTO.DWH_2_ECO,
            	eMenuItemDTO.DWH_2_ECO_ICON,
            	eMenuItemDTO.DWH_2_PROGRAM,
            	eMenuItemDTO.DWH_2_PROGRAM_ICON,
            	eMenuItemDTO.DWH_2_PROGRAM_ECO,
            	eMenuItemDTO.DWH_2_PROGRAM_ECO_ICON,
            	eMenuItemDTO.DWH_2_SUMMER,
            	eMenuItemDTO.DWH_2_SUMMER_ICON,
            	eMenuItemDTO.DWH_2_SUMMER_PROGRAM,
            	eMenuItemDTO.DWH_2_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.ECO_FROST,
            	eMenuItemDTO.ECO_FROST_ICON,
            	eMenuItemDTO.FROST_PROTECTION_FIXED_TEMP,
            	eMenuItemDTO.FROST_PROTECTION_FIXED_TEMP_ICON,
            	eMenuItemDTO.FROST_PROTECTION_SCHEDULE,
            	eMenuItemDTO.FROST_PROTECTION_SCHEDULE_ICON,
            	eMenuItemDTO.GENERAL,
            	eMenuItemDTO.HOME_ADDRESS,
            	eMenuItemDTO.HOME_ADDRESS_ICON,
            	eMenuItemDTO.HOLIDAY,
            	eMenuItemDTO.HOLIDAY_ICON,
            	eMenuItemDTO.HW_SET_1,
            	eMenuItemDTO.HW_SET_2,
            	eMenuItemDTO.HW_SET_3,
            	eMenuItemDTO.HW_SET_4,
            	eMenuItemDTO.HW_SET_5,
            	eMenuItemDTO.HW_SET_6,
            	eMenuItemDTO.HYBRID,
            	eMenuItemDTO.HYBRID_ICON,
            	eMenuItemDTO.HYBRID_HEAT_PUMP_AC,
            	eMenuItemDTO.HYBRID_HEAT_PUMP_AC_ICON,
            	eMenuItemDTO.HYBRID_HL,
            	eMenuItemDTO.HYBRID_HL_ICON,
            	eMenuItemDTO.HYBRID_HL_HEAT_PUMP_AC,
            	eMenuItemDTO.HYBRID_HL_HEAT_PUMP_AC_ICON,
            	eMenuItemDTO.HYBRID_HL_MODGAS,
            	eMenuItemDTO.HYBRID_HL_MODGAS_ICON,
            	eMenuItemDTO.HYBRID_HL_MODGAS_HEAT_PUMP_AC,
            	eMenuItemDTO.HYBRID_HL_MODGAS_HEAT_PUMP_AC_ICON,
            	eMenuItemDTO.HYBRID_HL_MODGAS_PROGRAM,
            	eMenuItemDTO.HYBRID_HL_MODGAS_PROGRAM_ICON,
            	eMenuItemDTO.HYBRID_HL_PROGRAM,
            	eMenuItemDTO.HYBRID_HL_PROGRAM_ICON,
            	eMenuItemDTO.HYBRID_HM,
            	eMenuItemDTO.HYBRID_HM_ICON,
            	eMenuItemDTO.HYBRID_HM_HEAT_PUMP_AC,
            	eMenuItemDTO.HYBRID_HM_HEAT_PUMP_AC_ICON,
            	eMenuItemDTO.HYBRID_HM_MODGAS,
            	eMenuItemDTO.HYBRID_HM_MODGAS_ICON,
            	eMenuItemDTO.HYBRID_HM_MODGAS_HEAT_PUMP_AC,
            	eMenuItemDTO.HYBRID_HM_MODGAS_HEAT_PUMP_AC_ICON,
            	eMenuItemDTO.HYBRID_HM_MODGAS_PROGRAM,
            	eMenuItemDTO.HYBRID_HM_MODGAS_PROGRAM_ICON,
            	eMenuItemDTO.HYBRID_HM_PROGRAM,
            	eMenuItemDTO.HYBRID_HM_PROGRAM_ICON,
            	eMenuItemDTO.HYBRID_PROGRAM,
            	eMenuItemDTO.HYBRID_PROGRAM_ICON,
            	eMenuItemDTO.KNX_INFO,
            	eMenuItemDTO.KNX_INFO_KEYS,
            	eMenuItemDTO.KNX_INFO_ZONES,
            	eMenuItemDTO.KNX_INFO_ZONE_1,
            	eMenuItemDTO.KNX_INFO_ZONE_2,
            	eMenuItemDTO.KNX_INFO_ZONE_3,
            	eMenuItemDTO.KNX_INFO_ZONE_4,
            	eMenuItemDTO.KNX_INFO_ZONE_5,
            	eMenuItemDTO.KNX_INFO_ZONE_6,
            	eMenuItemDTO.MANUAL,
            	eMenuItemDTO.MANUAL_ICON,
            	eMenuItemDTO.OFF,
            	eMenuItemDTO.OFF_ECO_FROST,
            	eMenuItemDTO.OFF_ECO_FROST_ICON,
            	eMenuItemDTO.OFF_PROGRAM,
            	eMenuItemDTO.OFF_PROGRAM_ICON,
            	eMenuItemDTO.OFF_PROGRAM_ECO_FROST,
            	eMenuItemDTO.OFF_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.POINT_ICON,
            	eMenuItemDTO.POINT_ICON_MENU,
            	eMenuItemDTO.POINT_ICON_MENU_ANIMATED,
            	eMenuItemDTO.POINT_ICON_MENU_AWAY_BLOB,
            	eMenuItemDTO.POINT_ICON_MENU_AWAY_VORTEX,
            	eMenuItemDTO.POINT_ICON_MENU_CAUTION,
            	eMenuItemDTO.POINT_ICON_MENU_CIRCLE,
            	eMenuItemDTO.POINT_ICON_MENU_COOL,
            	eMenuItemDTO.POINT_ICON_MENU_DIRECT_ZONE,
            	eMenuItemDTO.POINT_ICON_MENU_DWH,
            	eMenuItemDTO.POINT_ICON_MENU_ECO_FROST,
            	eMenuItemDTO.POINT_ICON_MENU_ECO_FROST_2,
            	eMenuItemDTO.POINT_ICON_MENU_EPB,
            	eMenuItemDTO.POINT_ICON_MENU_HEAT_PUMP_AC,
            	eMenuItemDTO.POINT_ICON_MENU_HOLIDAY,
            	eMenuItemDTO.POINT_ICON_MENU_HYBRID,
            	eMenuItemDTO.POINT_ICON_MENU_ICE_OFF,
            	eMenuItemDTO.POINT_ICON_MENU_INSIDE_UNIT,
            	eMenuItemDTO.POINT_ICON_MENU_KNX,
            	eMenuItemDTO.POINT_ICON_MENU_MAINTENANCE,
            	eMenuItemDTO.POINT_ICON_MENU_MANUAL,
            	eMenuItemDTO.POINT_ICON_MENU_OFF,
            	eMenuItemDTO.POINT_ICON_MENU_OFF_ECO_FROST,
            	eMenuItemDTO.POINT_ICON_MENU_POWER_ON,
            	eMenuItemDTO.POINT_ICON_MENU_PROGRAM,
            	eMenuItemDTO.POINT_ICON_MENU_PROGRAM_ECO_FROST,
            	eMenuItemDTO.POINT_ICON_MENU_SUMMER,
            	eMenuItemDTO.POINT_ICON_MENU_SUMMER_ECO_FROST,
            	eMenuItemDTO.POINT_ICON_MENU_SUMMER_PROGRAM,
            	eMenuItemDTO.POINT_ICON_MENU_SUMMER_PROGRAM_ECO_FROST,
            	eMenuItemDTO.POINT_ICON_MENU_SUMMER_PROGRAM_TYPE2,
            	eMenuItemDTO.POINT_ICON_MENU_SUMMER_TYPE2,
            	eMenuItemDTO.POINT_ICON_MENU_SWITCH_ON,
            	eMenuItemDTO.POINT_ICON_MENU_VENTILATION,
            	eMenuItemDTO.POINT_ICON_MENU_VENTILATION_MORE,
            	eMenuItemDTO.POINT_ICON_MENU_VENTILATION_PROGRAM,
            	eMenuItemDTO.POINT_ICON_MENU_VENTILATION_PROGRAM_MORE,
            	eMenuItemDTO.POINT_ICON_MENU_VENTILATION_PROGRAM_TOP,
            	eMenuItemDTO.POINT_ICON_MENU_VENTILATION_TOP,
            	eMenuItemDTO.POINT_ICON_MENU_ZONE_1,
            	eMenuItemDTO.POINT_ICON_MENU_ZONE_2,
            	eMenuItemDTO.POINT_ICON_MENU_ZONE_3,
            	eMenuItemDTO.POINT_ICON_MENU_ZONE_4,
            	eMenuItemDTO.POINT_ICON_MENU_ZONE_5,
            	eMenuItemDTO.POINT_ICON_MENU_ZONE_6,
            	eMenuItemDTO.POINT_ICON_ON_TREE,
            	eMenuItemDTO.POINT_ICON_OUT,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_0_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_1_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_2_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_3_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_4_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_5_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_6_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_7_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_8_6,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_0,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_1,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_2,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_3,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_4,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_5,
            	eMenuItemDTO.POINT_ICON_OUT_i_9_6,
            	eMenuItemDTO.POWER_ON,
            	eMenuItemDTO.POWER_ON_ICON,
            	eMenuItemDTO.SENSORS,
            	eMenuItemDTO.SENSORS_SYSTEM,
            	eMenuItemDTO.SENSORS_ZONE_1,
            	eMenuItemDTO.SENSORS_ZONE_2,
            	eMenuItemDTO.SENSORS_ZONE_3,
            	eMenuItemDTO.SENSORS_ZONE_4,
            	eMenuItemDTO.SENSORS_ZONE_5,
            	eMenuItemDTO.SENSORS_ZONE_6,
            	eMenuItemDTO.SETTINGS,
            	eMenuItemDTO.SETTINGS_ICON,
            	eMenuItemDTO.SUMMER,
            	eMenuItemDTO.SUMMER_ECO_FROST,
            	eMenuItemDTO.SUMMER_ECO_FROST_ICON,
            	eMenuItemDTO.SUMMER_PROGRAM,
            	eMenuItemDTO.SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.SUMMER_PROGRAM_ECO_FROST,
            	eMenuItemDTO.SUMMER_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.TEMPERATURE_UNITS,
            	eMenuItemDTO.USER_SWITCH,
            	eMenuItemDTO.USER_SWITCH_ICON,
            	eMenuItemDTO.USER_SWITCH_2,
            	eMenuItemDTO.USER_SWITCH_2_ICON,
            	eMenuItemDTO.USER_SWITCH_3,
            	eMenuItemDTO.USER_SWITCH_3_ICON,
            	eMenuItemDTO.ZONE_1,
            	eMenuItemDTO.ZONE_1_ECO_FROST,
            	eMenuItemDTO.ZONE_1_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_1_PROGRAM,
            	eMenuItemDTO.ZONE_1_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_1_PROGRAM_ECO_FROST,
            	eMenuItemDTO.ZONE_1_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_1_SUMMER,
            	eMenuItemDTO.ZONE_1_SUMMER_ICON,
            	eMenuItemDTO.ZONE_1_SUMMER_PROGRAM,
            	eMenuItemDTO.ZONE_1_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_2,
            	eMenuItemDTO.ZONE_2_ECO_FROST,
            	eMenuItemDTO.ZONE_2_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_2_PROGRAM,
            	eMenuItemDTO.ZONE_2_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_2_PROGRAM_ECO_FROST,
            	eMenuItemDTO.ZONE_2_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_2_SUMMER,
            	eMenuItemDTO.ZONE_2_SUMMER_ICON,
            	eMenuItemDTO.ZONE_2_SUMMER_PROGRAM,
            	eMenuItemDTO.ZONE_2_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_3,
            	eMenuItemDTO.ZONE_3_ECO_FROST,
            	eMenuItemDTO.ZONE_3_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_3_PROGRAM,
            	eMenuItemDTO.ZONE_3_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_3_PROGRAM_ECO_FROST,
            	eMenuItemDTO.ZONE_3_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_3_SUMMER,
            	eMenuItemDTO.ZONE_3_SUMMER_ICON,
            	eMenuItemDTO.ZONE_3_SUMMER_PROGRAM,
            	eMenuItemDTO.ZONE_3_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_4,
            	eMenuItemDTO.ZONE_4_ECO_FROST,
            	eMenuItemDTO.ZONE_4_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_4_PROGRAM,
            	eMenuItemDTO.ZONE_4_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_4_PROGRAM_ECO_FROST,
            	eMenuItemDTO.ZONE_4_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_4_SUMMER,
            	eMenuItemDTO.ZONE_4_SUMMER_ICON,
            	eMenuItemDTO.ZONE_4_SUMMER_PROGRAM,
            	eMenuItemDTO.ZONE_4_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_5,
            	eMenuItemDTO.ZONE_5_ECO_FROST,
            	eMenuItemDTO.ZONE_5_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_5_PROGRAM,
            	eMenuItemDTO.ZONE_5_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_5_PROGRAM_ECO_FROST,
            	eMenuItemDTO.ZONE_5_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_5_SUMMER,
            	eMenuItemDTO.ZONE_5_SUMMER_ICON,
            	eMenuItemDTO.ZONE_5_SUMMER_PROGRAM,
            	eMenuItemDTO.ZONE_5_SUMMER_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_6,
            	eMenuItemDTO.ZONE_6_ECO_FROST,
            	eMenuItemDTO.ZONE_6_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_6_PROGRAM,
            	eMenuItemDTO.ZONE_6_PROGRAM_ICON,
            	eMenuItemDTO.ZONE_6_PROGRAM_ECO_FROST,
            	eMenuItemDTO.ZONE_6_PROGRAM_ECO_FROST_ICON,
            	eMenuItemDTO.ZONE_6_SUMMER,
            	eMenuItemDTO.ZONE_6_SUMMER_ICON,
            	eMenuItemDTO.ZONE_6_SUMMER_PROGRAM,
            	eMenuItemDTO.ZONE_6_SUMMER_PROGRAM_ICON
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eMenuItemDTO.NOT_USED));
            // A single value, GEOFENCE, is registered; NONE is held back.
            EnumHelper.Register(typeof(eMobileDeviceEventDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eMobileDeviceEventDTO.GEOFENCE
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eMobileDeviceEventDTO.NONE));
            EnumHelper.Register(typeof(eMobileOperatingSystemDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eMobileOperatingSystemDTO.OS_ANDROID,
            	eMobileOperatingSystemDTO.OS_IOs
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eMobileOperatingSystemDTO.OS_UNKNOWN));
            EnumHelper.Register(typeof(ePlantSettingIdDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	ePlantSettingIdDTO.SLP_HYDRAULIC_SCHEME_CHANGED,
            	ePlantSettingIdDTO.HEATING_CIRCUIT_1,
            	ePlantSettingIdDTO.HEATING_CIRCUIT_2,
            	ePlantSettingIdDTO.HEATING_CIRCUIT_3,
            	ePlantSettingIdDTO.RAS_PLT_FROST_PROT_TEMP,
            	ePlantSettingIdDTO.PLT_TIMED_FROST_PROT_TEMP,
            	ePlantSettingIdDTO.PLT_FROST_PROT_FUNCTION,
            	ePlantSettingIdDTO.CURR_DHW_MODE_ID,
            	ePlantSettingIdDTO.DHW_TV_SET,
            	ePlantSettingIdDTO.SOLAR_DHW_PERSONALIZATION,
            	ePlantSettingIdDTO.DHW_PRIORITY,
            	ePlantSettingIdDTO.DHW_PUMP_POST_CIRCULATION_TIME,
            	ePlantSettingIdDTO.DHW_DAILY_CIRC_PERMIT,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM1,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM2,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM3,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM4,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM5,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM6,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM7,
            	ePlantSettingIdDTO.SOLAR_DHW_PARAM8,
            	ePlantSettingIdDTO.TANK_T2_SET_FOR_UNFREEZING_START,
            	ePlantSettingIdDTO.TANK_T2_SET_FOR_UNFREEZING_STOP,
            	ePlantSettingIdDTO.MODE_SET,
            	ePlantSettingIdDTO.DHW_PRIORITY_PER_HYBRID,
            	ePlantSettingIdDTO.DHW_ACTIVE_ANTILEGIONELLA_PER_HYBRID,
            	ePlantSettingIdDTO.DHW_ANTILEGIONELLA_FUNCTION_PERIOD_PER_HYBRID,
            	ePlantSettingIdDTO.CH_ACTIVE_PER_HYBRID,
            	ePlantSettingIdDTO.TDAY,
            	ePlantSettingIdDTO.FOODPOINTMIN,
            	ePlantSettingIdDTO.FLOORMODE,
            	ePlantSettingIdDTO.WEBCLIMATE,
            	ePlantSettingIdDTO.ECOMODE,
            	ePlantSettingIdDTO.TOFFSET,
            	ePlantSettingIdDTO.RESETFROMRS
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), ePlantSettingIdDTO.NONE));
            EnumHelper.Register(typeof(eProgIdDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eProgIdDTO.SLP_DHW_POST_CIRC,
            	eProgIdDTO.SLP_T2_SET_UNF_START,
            	eProgIdDTO.SLP_T2_SET_UNF_STOP,
            	eProgIdDTO.SLP_DHW_PRIORITY_EN,
            	eProgIdDTO.SLP_DHW_ANTILEG_EN,
            	eProgIdDTO.SLP_DHW_ANTILEG_CYC_ST,
            	eProgIdDTO.SLP_HM_ST_HYS,
            	eProgIdDTO.SLP_HM_ST_HYS_HC,
            	eProgIdDTO.SLP_MODE,
            	eProgIdDTO.SLP_ZONE_MODE,
            	eProgIdDTO.SLP_DHW_MODE,
            	eProgIdDTO.SLP_DHW_TEMP,
            	eProgIdDTO.SLP_V_FAN_SPEED,
            	eProgIdDTO.SLP_V_IN_T,
            	eProgIdDTO.SLP_FROST_TEMP,
            	eProgIdDTO.SLP_ECO_TEMP
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eProgIdDTO.NONE));
            EnumHelper.Register(typeof(eSequenceKindDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eSequenceKindDTO.HOLIDAY,
            	eSequenceKindDTO.CH,
            	eSequenceKindDTO.CR,
            	eSequenceKindDTO.DHW,
            	eSequenceKindDTO.ECO,
            	eSequenceKindDTO.FROST,
            	eSequenceKindDTO.CH2,
            	eSequenceKindDTO.CR2,
            	eSequenceKindDTO.DHW2,
            	eSequenceKindDTO.DIRECTZONE,
            	eSequenceKindDTO.STD_BY,
            	eSequenceKindDTO.USER_SWITCH,
            	eSequenceKindDTO.ControlledBy,
            	eSequenceKindDTO.ZoneEnabled,
            	eSequenceKindDTO.FrostProtWarning,
            	eSequenceKindDTO.Flame,
            	eSequenceKindDTO.HPGas,
            	eSequenceKindDTO.DataAcquisition
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eSequenceKindDTO.INVALID));
            // THISWEEK is held back rather than listed, so it is not among the registered values,
            // unlike TENDAYS through TOTAL.
            EnumHelper.Register(typeof(eSequencePeriodDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eSequencePeriodDTO.TENDAYS,
            	eSequencePeriodDTO.THISMONTH,
            	eSequencePeriodDTO.THISYEAR,
            	eSequencePeriodDTO.TOTAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eSequencePeriodDTO.THISWEEK));
            EnumHelper.Register(typeof(eSlpHpStateDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eSlpHpStateDTO.HEATING_AIR,
            	eSlpHpStateDTO.COOLING_GAS,
            	eSlpHpStateDTO.DHW_AIR,
            	eSlpHpStateDTO.DHW_GAS
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eSlpHpStateDTO.NONE));
            // The display name is the identifier exactly as spelled, so the string "OHTER_MANUAL"
            // is what gets registered.
            EnumHelper.Register(typeof(eSlpOperativeModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eSlpOperativeModeDTO.SUMMER,
            	eSlpOperativeModeDTO.WINTER,
            	eSlpOperativeModeDTO.SERVICE,
            	eSlpOperativeModeDTO.OHTER_MANUAL,
            	eSlpOperativeModeDTO.PROGRAM
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eSlpOperativeModeDTO.NONE));
            EnumHelper.Register(typeof(eSlpPlantModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eSlpPlantModeDTO.PROGRAM,
            	eSlpPlantModeDTO.MANUAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eSlpPlantModeDTO.NONE));
            EnumHelper.Register(typeof(eWeatherDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eWeatherDTO.CLOUDY,
            	eWeatherDTO.FAIR,
            	eWeatherDTO.FOGGY,
            	eWeatherDTO.RAINSTORM,
            	eWeatherDTO.SANDSTORM,
            	eWeatherDTO.SNOWY,
            	eWeatherDTO.SUNNY,
            	eWeatherDTO.THUNDERSTORM,
            	eWeatherDTO.WINDSTORM,
            	eWeatherDTO.WINTER_CLOUDY,
            	eWeatherDTO.WINTER_FAIR,
            	eWeatherDTO.WINTER_FOGGY,
            	eWeatherDTO.WINTER_RAINSTORM,
            	eWeatherDTO.WINTER_SANDSTORM,
            	eWeatherDTO.WINTER_SNOWY,
            	eWeatherDTO.WINTER_SUNNY,
            	eWeatherDTO.WINTER_THUNDERSTORM,
            	eWeatherDTO.WINTER_WINDSTORM
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eWeatherDTO.INVALID));
            EnumHelper.Register(typeof(eWeatherProviderDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eWeatherProviderDTO.SYVONO,
            	eWeatherProviderDTO.ACCUWEATHER,
            	eWeatherProviderDTO.JOFRIEL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eWeatherProviderDTO.NONE));
            EnumHelper.Register(typeof(eWheMarketDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eWheMarketDTO.AUSTRIA,
            	eWheMarketDTO.BELGUIM,
            	eWheMarketDTO.CZECH,
            	eWheMarketDTO.FRANCE,
            	eWheMarketDTO.GERMANY,
            	eWheMarketDTO.HOLLAND,
            	eWheMarketDTO.ITALY,
            	eWheMarketDTO.POLAND,
            	eWheMarketDTO.RUSSIA,
            	eWheMarketDTO.SPAIN,
            	eWheMarketDTO.UK
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eWheMarketDTO.INVALID));
            EnumHelper.Register(typeof(eWheTypeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eWheTypeDTO.DHW,
            	eWheTypeDTO.ELECTRIC_HEATER,
            	eWheTypeDTO.FAN,
            	eWheTypeDTO.FAN_KIT,
            	eWheTypeDTO.HOT_WATER_BOOST,
            	eWheTypeDTO.HYDRAULIC_BOOST,
            	eWheTypeDTO.PCLIMA_FAN,
            	eWheTypeDTO.RADIATOR
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eWheTypeDTO.NONE));
            EnumHelper.Register(typeof(eBsbZoneModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eBsbZoneModeDTO.CHRON,
            	eBsbZoneModeDTO.COMFORT,
            	eBsbZoneModeDTO.MANUAL,
            	eBsbZoneModeDTO.NIGHT
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eBsbZoneModeDTO.INVALID));
            // APPLICATION_STATUS, not a NONE or INVALID member, is the held-back value for this
            // enum and for its mobile counterpart eDataItemId.
            EnumHelper.Register(typeof(eRemoteDataItemDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eRemoteDataItemDTO.BOILER_VERSION,
            	eRemoteDataItemDTO.CH_MEASURED_GAS_VALVE,
            	eRemoteDataItemDTO.CH_MEAS_FLOW_TEMP,
            	eRemoteDataItemDTO.CH_RECOVERY_FUNCTION_STATUS,
            	eRemoteDataItemDTO.CH_RETURN_SET,
            	eRemoteDataItemDTO.CH_RETURN_TEMP,
            	eRemoteDataItemDTO.CH_SET_TEMP,
            	eRemoteDataItemDTO.CH_TIME_PROGRAM_MODE,
            	eRemoteDataItemDTO.CH_WATER_PRESSURE,
            	eRemoteDataItemDTO.CURRENT_WIFI_MODE,
            	eRemoteDataItemDTO.DHW_ECO_CONFORT_FUNCTION,
            	eRemoteDataItemDTO.DHW_ECO_MAX_PRODUCTION_SET,
            	eRemoteDataItemDTO.DHW_ECO_RECOVERY_FUNCTION,
            	eRemoteDataItemDTO.DHW_FLOW,
            	eRemoteDataItemDTO.DHW_MEASURED_GAS_VALVE,
            	eRemoteDataItemDTO.DHW_MEAS_FLOW_TEMP,
            	eRemoteDataItemDTO.DHW_MODE,
            	eRemoteDataItemDTO.DHW_SET_TEMP,
            	eRemoteDataItemDTO.DHW_TIME_PROGRAM_MODE,
            	eRemoteDataItemDTO.DHW_TIME_PROGRAM_STATE,
            	eRemoteDataItemDTO.DWH_COMFORT_FUNCTION,
            	eRemoteDataItemDTO.ENABLE_CH_VS_OTH,
            	eRemoteDataItemDTO.HEAT_COOL_MODE,
            	eRemoteDataItemDTO.HP_CASCADE_CONFIG,
            	eRemoteDataItemDTO.HP_SILENT_MODE_1,
            	eRemoteDataItemDTO.HP_SILENT_MODE_2,
            	eRemoteDataItemDTO.HP_SILENT_MODE_3,
            	eRemoteDataItemDTO.HYBRID_HM_OVERRIDE,
            	eRemoteDataItemDTO.HYBRID_OPERATIVE_MODE,
            	eRemoteDataItemDTO.HYBRID_OPERATIVE_MODE_PS,
            	eRemoteDataItemDTO.HYBRID_PS_OVERRIDE,
            	eRemoteDataItemDTO.OPERATIVE_MODE_CH,
            	eRemoteDataItemDTO.OUTSIDE_TEMP,
            	eRemoteDataItemDTO.PLUS_ENABLE,
            	eRemoteDataItemDTO.RAS_ZONE_1_CHRONO_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_1_COMFORT_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_1_MAN_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_1_MODE,
            	eRemoteDataItemDTO.RAS_ZONE_1_NIGHT_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_2_CHRONO_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_2_COMFORT_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_2_MAN_TEMP,
            	eRemoteDataItemDTO.RAS_ZONE_2_MODE,
            	eRemoteDataItemDTO.RAS_ZONE_2_NIGHT_TEMP,
            	eRemoteDataItemDTO.START_DEFROSTING,
            	eRemoteDataItemDTO.SUMMERWINTER_SELECTION,
            	eRemoteDataItemDTO.THERMOREGMODE_COOL,
            	eRemoteDataItemDTO.THERMOREGMODE_HEAT,
            	eRemoteDataItemDTO.THERMOREG_ZONE_MODE,
            	eRemoteDataItemDTO.WATER_PRESSURE_EU,
            	eRemoteDataItemDTO.ZONE_1_TEMP_MA_SET,
            	eRemoteDataItemDTO.ZONE_2_TEMP_MA_SET,
            	eRemoteDataItemDTO.ZONE_BAL_MODE_CH_ZN_1,
            	eRemoteDataItemDTO.ZONE_BAL_MODE_CH_ZN_2,
            	eRemoteDataItemDTO.ZONE_BAL_MODE_CH_ZN_3,
            	eRemoteDataItemDTO.ZONE_ENABLE_CHZONE_2,
            	eRemoteDataItemDTO.ZONE_ENABLE_CHZONE_3,
            	eRemoteDataItemDTO.ZONE_MODE,
            	eRemoteDataItemDTO.ZONE_TEMP_REQUEST,
            	eRemoteDataItemDTO.POD_SELECT_DESIRED_OPERATIVE_MODE,
            	eRemoteDataItemDTO.POD_PUT_SELECT_EMERGENCY_TEMP,
            	eRemoteDataItemDTO.POD_PUT_SET_DELTA_TEMP,
            	eRemoteDataItemDTO.POD_PUT_ON_PROT_TIME,
            	eRemoteDataItemDTO.POD_PUT_T3_LIMIT,
            	eRemoteDataItemDTO.POD_SELECT_SLP_OPERATIVE_MODE,
            	eRemoteDataItemDTO.POD_SELECT_ANTIPENDULUM_DELTA_TEMP,
            	eRemoteDataItemDTO.POD_SELECT_ANTIPENDULUM_PROT_TIME,
            	eRemoteDataItemDTO.POD_SELECT_DEFROSTING_START,
            	eRemoteDataItemDTO.POD_SELECT_DEFROSTING_STOP,
            	eRemoteDataItemDTO.POD_SELECT_EXCH_ADAPT_MIN_TIME,
            	eRemoteDataItemDTO.POD_SELECT_MAX_DEFR_TIME
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eRemoteDataItemDTO.APPLICATION_STATUS));
            EnumHelper.Register(typeof(eVirtHeatRequestModeDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eVirtHeatRequestModeDTO.DISABLED,
            	eVirtHeatRequestModeDTO.HEATING,
            	eVirtHeatRequestModeDTO.PARTYMODE
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eVirtHeatRequestModeDTO.INVALID));
            EnumHelper.Register(typeof(eVirtThermoregModeCoolDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eVirtThermoregModeCoolDTO.OFF,
            	eVirtThermoregModeCoolDTO.ON_NOT_TSET,
            	eVirtThermoregModeCoolDTO.ON_TSET
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eVirtThermoregModeCoolDTO.NONE));
            EnumHelper.Register(typeof(eVirtThermoregModeHeatDTO), new EnumHelper.TypeInfo(false, new List<object>
            {
            	eVirtThermoregModeHeatDTO.OFF,
            	eVirtThermoregModeHeatDTO.ON_NOT_TSET,
            	eVirtThermoregModeHeatDTO.ON_TSET_WITH_9TEMP,
            	eVirtThermoregModeHeatDTO.ON_TSET_WITH_CELSIUS,
            	eVirtThermoregModeHeatDTO.ON_TSET_WITH_FAHRENHEIT
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), eVirtThermoregModeHeatDTO.NONE));
            // The TimeProg and UnitOfMeasures enums are fully qualified because their names repeat
            // in other namespaces. eGasEnergyUnit and eMeasurementSystem are both registered once
            // as a DTO type and again here as separate types.
            EnumHelper.Register(typeof(BrineNex.Common.TimeProg.eScenarioId), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Common.TimeProg.eScenarioId.CH_SCENARIO,
            	BrineNex.Common.TimeProg.eScenarioId.CR_SCENARIO,
            	BrineNex.Common.TimeProg.eScenarioId.DHW_SCENARIO,
            	BrineNex.Common.TimeProg.eScenarioId.ZONE_SCENARIO
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Common.TimeProg.eScenarioId.INVALID));
            EnumHelper.Register(typeof(BrineNex.Common.TimeProg.eSlpScenarioId), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Common.TimeProg.eSlpScenarioId.FUNCTION_SCENARIO,
            	BrineNex.Common.TimeProg.eSlpScenarioId.KNX_SWITCH_SCENARIO
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Common.TimeProg.eSlpScenarioId.INVALID));
            EnumHelper.Register(typeof(BrineNex.Common.TimeProg.eTimeProgMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Common.TimeProg.eTimeProgMode.CHRONO,
            	BrineNex.Common.TimeProg.eTimeProgMode.OFF
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Common.TimeProg.eTimeProgMode.INVALID));
            // Member spellings differ from eGasEnergyUnitDTO, for example FT3 against ft3 and
            // KWH_CALORIFIC against kWhCalorific. The two types therefore produce different
            // display strings for the same unit.
            EnumHelper.Register(typeof(BrineNex.Common.UnitOfMeasures.eGasEnergyUnit), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.m3,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.FT3,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.kWh,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.MJ,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.KCAL,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.mBTU,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.KWH_CALORIFIC,
            	BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.MJ_CALORIFIC
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Common.UnitOfMeasures.eGasEnergyUnit.UNKNOWN));
            EnumHelper.Register(typeof(BrineNex.Common.UnitOfMeasures.eGasGenre), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Common.UnitOfMeasures.eGasGenre.Liquid,
            	BrineNex.Common.UnitOfMeasures.eGasGenre.Oil,
            	BrineNex.Common.UnitOfMeasures.eGasGenre.Propane,
            	BrineNex.Common.UnitOfMeasures.eGasGenre.Natural,
            	BrineNex.Common.UnitOfMeasures.eGasGenre.Undefined
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Common.UnitOfMeasures.eGasGenre.Invalid));
            EnumHelper.Register(typeof(BrineNex.Common.UnitOfMeasures.eMeasurementSystem), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Common.UnitOfMeasures.eMeasurementSystem.Metric,
            	BrineNex.Common.UnitOfMeasures.eMeasurementSystem.IMP
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Common.UnitOfMeasures.eMeasurementSystem.UNKNOWN));
            // This is the only registration whose first argument is true. It is also the only one
            // whose list includes NONE, and ALL is held back. If eAppOptions is a flags enum,
            // ToString() on a combined value would give comma-separated names, but only single
            // members are listed here.
            EnumHelper.Register(typeof(BrineNex.Mobile.Core.eAppOptions), new EnumHelper.TypeInfo(true, new List<object>
            {
            	BrineNex.Mobile.Core.eAppOptions.None,
            	BrineNex.Mobile.Core.eAppOptions.ShowAlerts,
            	BrineNex.Mobile.Core.eAppOptions.Portrait,
            	BrineNex.Mobile.Core.eAppOptions.PinEnabled,
            	BrineNex.Mobile.Core.eAppOptions.RememberEtaCredentials,
            	BrineNex.Mobile.Core.eAppOptions.FirstTimeRun,
            	BrineNex.Mobile.Core.eAppOptions.AppMinimizeAlert,
            	BrineNex.Mobile.Core.eAppOptions.GeofencingAlert,
            	BrineNex.Mobile.Core.eAppOptions.GeofencingCurrentLocation,
            	BrineNex.Mobile.Core.eAppOptions.AskForRate,
            	BrineNex.Mobile.Core.eAppOptions.LoadingCounter1,
            	BrineNex.Mobile.Core.eAppOptions.LoadingCounter2,
            	BrineNex.Mobile.Core.eAppOptions.LoadingCounter3,
            	BrineNex.Mobile.Core.eAppOptions.LoadingCounter4,
            	BrineNex.Mobile.Core.eAppOptions.LoadingCounter5,
            	BrineNex.Mobile.Core.eAppOptions.LoadingCounter6,
            	BrineNex.Mobile.Core.eAppOptions.CustomerAlreadyRated
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Core.eAppOptions.ALL));
            EnumHelper.Register(typeof(BrineNex.Mobile.Core.eAppReviewEvents), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_ACK,
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_AN,
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_AR,
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_AS,
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_IN,
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_L1,
            	BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_NOKNOW
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Core.eAppReviewEvents.REVIEW_EVENT_NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Core.eExecutorPriority), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Core.eExecutorPriority.NORMAL,
            	BrineNex.Mobile.Core.eExecutorPriority.High,
            	BrineNex.Mobile.Core.eExecutorPriority.MAX
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Core.eExecutorPriority.INVALID));
            // WRONG_APPTYPE, an actual result code, is the held-back value rather than a NONE
            // member.
            EnumHelper.Register(typeof(BrineNex.Mobile.Core.eLoginWorkflowResult), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Core.eLoginWorkflowResult.VALID_CREDENTIALS,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.WRONG_EMAIL,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.WRONG_PASSWORD,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.NO_NET_CONNECTION,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.SERVER_CONNECTION_ERROR,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.UNABLE_TO_COMPLETE_LOGIN,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.MISSED_GW_PIN,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.UNEXPECTED_ERROR,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.PH1_FEATS_ONLY_CREDS,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.ALREADY_LOGGED_IN,
            	BrineNex.Mobile.Core.eLoginWorkflowResult.FAILED_USERDATA_BUILD
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Core.eLoginWorkflowResult.WRONG_APPTYPE));
            // OPID_NOP is held back. The list follows declaration-style order, not alphabetical
            // order.
            EnumHelper.Register(typeof(BrineNex.Mobile.Core.eOperationId), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Core.eOperationId.OPID_UNREACHABLE,
            	BrineNex.Mobile.Core.eOperationId.OPID_WAIT,
            	BrineNex.Mobile.Core.eOperationId.OPID_SYS_OFF_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_SYS_ON_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_HS_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CS_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_ECO_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_FROST_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CH_TEMP_INC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CH_TEMP_DEC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_SWITCH_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_TEMP_INC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_TEMP_DEC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DIRECTZONE_SWITCH_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_ASSENZA_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_MANUAL_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_ONTIMEPROG_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_HOLIDAY_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_FUNCTION_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_PROGID1_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_PROGID2_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_PROGID3_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_PROGID4_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CUSTOMPROG_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DEFAULTPROG_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CH_TS_INC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CH_TS_DEC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_TS_INC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_TS_DEC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_SEQ_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_HOLIDAY_SWITCH_ON,
            	BrineNex.Mobile.Core.eOperationId.OPID_HOLIDAY_SWITCH_OFF,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_SWITCH_ON,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_SWITCH_OFF,
            	BrineNex.Mobile.Core.eOperationId.OPID_DIRECTZONE_SET_ON,
            	BrineNex.Mobile.Core.eOperationId.OPID_DIRECTZONE_SWITCH_OFF,
            	BrineNex.Mobile.Core.eOperationId.OPID_CH_RS_DEC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_CH_RS_INC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_MANUAL2_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_ONTIMEPROG2_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_MANUAL3_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_ONTIMEPROG3_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_TSECO_INC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_TSECO_DEC_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_QUICKVENT_SWITCH_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_VENTSPEED_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_VENTALGO_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_VENTINTERVAL_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_STDBY_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_VENTINTERVALCMD_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DEMO_MODE_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_DGCHANGE_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_TEXTMSG_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_INSTALLER_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_SETZONEMODE,
            	BrineNex.Mobile.Core.eOperationId.OPID_EU1MODE,
            	BrineNex.Mobile.Core.eOperationId.OPID_MAN1STA,
            	BrineNex.Mobile.Core.eOperationId.OPID_PRO1STA,
            	BrineNex.Mobile.Core.eOperationId.OPID_ANTIFROST,
            	BrineNex.Mobile.Core.eOperationId.OPID_MAN1SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_SETDHW,
            	BrineNex.Mobile.Core.eOperationId.OPID_SETECO,
            	BrineNex.Mobile.Core.eOperationId.OPID_DHW_SWITCH_OVER_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_ENA_HW_VS_OTH_SET,
            	BrineNex.Mobile.Core.eOperationId.OPID_SERVICE,
            	BrineNex.Mobile.Core.eOperationId.OPID_SETOPMODE
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Core.eOperationId.OPID_NOP));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eActionKind), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eActionKind.ON_OFF,
            	BrineNex.Mobile.Entities.eActionKind.WINTER_SUMMER,
            	BrineNex.Mobile.Entities.eActionKind.DHW_SET_TEMP,
            	BrineNex.Mobile.Entities.eActionKind.DHW_MODE,
            	BrineNex.Mobile.Entities.eActionKind.ZONE_ENABLE,
            	BrineNex.Mobile.Entities.eActionKind.MEASUREMENT_SYSTEM,
            	BrineNex.Mobile.Entities.eActionKind.VENT_FAN_SPEED,
            	BrineNex.Mobile.Entities.eActionKind.USER_SET_TEMP_HEATING,
            	BrineNex.Mobile.Entities.eActionKind.SLP_FUNCTION_STEP1,
            	BrineNex.Mobile.Entities.eActionKind.HOLIDAY_SPAN_TEMP,
            	BrineNex.Mobile.Entities.eActionKind.HOLIDAY_SPAN_HOURS,
            	BrineNex.Mobile.Entities.eActionKind.HOLIDAY_SPAN_ENABLE,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_OP_MODE,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_EMERGENCY_TEMP,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_DELTA_TEMP,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_TIME_PROTECTION,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_T3_LIMIT,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_SLP_OP_MODE,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_DELTA_TEMP_ANTIPENDULUM,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_TIME_PROTECT_ANTIPENDULUM,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_DEFROSTING_START,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_DEFROSTING_STOP,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_EXCH_ADAPT_MIN_TIME,
            	BrineNex.Mobile.Entities.eActionKind.POD_SET_MAX_TIME_DEFROSTING
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eActionKind.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eBoilerVersion), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eBoilerVersion.V1,
            	BrineNex.Mobile.Entities.eBoilerVersion.V2,
            	BrineNex.Mobile.Entities.eBoilerVersion.V2S,
            	BrineNex.Mobile.Entities.eBoilerVersion.V2S_MINUS,
            	BrineNex.Mobile.Entities.eBoilerVersion.V2S_NR,
            	BrineNex.Mobile.Entities.eBoilerVersion.V3
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eBoilerVersion.INVALID));
            // This list has six brands; the eBrandDTO list above has seven.
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eBrand), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eBrand.MIVIREL,
            	BrineNex.Mobile.Entities.eBrand.SYVONO,
            	BrineNex.Mobile.Entities.eBrand.RENTAVIA,
            	BrineNex.Mobile.Entities.eBrand.VELVORO,
            	BrineNex.Mobile.Entities.eBrand.MELDAREX,
            	BrineNex.Mobile.Entities.eBrand.STAR
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eBrand.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eBsbDhwMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eBsbDhwMode.COMFORT,
            	BrineNex.Mobile.Entities.eBsbDhwMode.Eco,
            	BrineNex.Mobile.Entities.eBsbDhwMode.SENTRY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eBsbDhwMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eBsbZoneMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eBsbZoneMode.CHRON,
            	BrineNex.Mobile.Entities.eBsbZoneMode.Comfort,
            	BrineNex.Mobile.Entities.eBsbZoneMode.MANUAL,
            	BrineNex.Mobile.Entities.eBsbZoneMode.NIGHT
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eBsbZoneMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eBufferControlMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eBufferControlMode.NotActive,
            	BrineNex.Mobile.Entities.eBufferControlMode.Value1,
            	BrineNex.Mobile.Entities.eBufferControlMode.Value2
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eBufferControlMode.Invalid));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eCountry), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eCountry.ALBANIA,
            	BrineNex.Mobile.Entities.eCountry.AUSTRALIA,
            	BrineNex.Mobile.Entities.eCountry.Austria,
            	BrineNex.Mobile.Entities.eCountry.Belgium,
            	BrineNex.Mobile.Entities.eCountry.Bulgaria,
            	BrineNex.Mobile.Entities.eCountry.BOSNIA_HERZEGOVINA,
            	BrineNex.Mobile.Entities.eCountry.Croatia,
            	BrineNex.Mobile.Entities.eCountry.Cyprus,
            	BrineNex.Mobile.Entities.eCountry.CZECH,
            	BrineNex.Mobile.Entities.eCountry.Denmark,
            	BrineNex.Mobile.Entities.eCountry.Estonia,
            	BrineNex.Mobile.Entities.eCountry.FIJI,
            	BrineNex.Mobile.Entities.eCountry.FINLAND,
            	BrineNex.Mobile.Entities.eCountry.France,
            	BrineNex.Mobile.Entities.eCountry.Germany,
            	BrineNex.Mobile.Entities.eCountry.Greece,
            	BrineNex.Mobile.Entities.eCountry.HOLLAND,
            	BrineNex.Mobile.Entities.eCountry.HongKong,
            	BrineNex.Mobile.Entities.eCountry.Hungary,
            	BrineNex.Mobile.Entities.eCountry.India,
            	BrineNex.Mobile.Entities.eCountry.Indonesia,
            	BrineNex.Mobile.Entities.eCountry.Italy,
            	BrineNex.Mobile.Entities.eCountry.KOSOVO,
            	BrineNex.Mobile.Entities.eCountry.Latvia,
            	BrineNex.Mobile.Entities.eCountry.Lithuania,
            	BrineNex.Mobile.Entities.eCountry.MACEDONIA,
            	BrineNex.Mobile.Entities.eCountry.MAURITIUS,
            	BrineNex.Mobile.Entities.eCountry.MONTENEGRO,
            	BrineNex.Mobile.Entities.eCountry.NEW_ZEALAND,
            	BrineNex.Mobile.Entities.eCountry.NORWAY,
            	BrineNex.Mobile.Entities.eCountry.Poland,
            	BrineNex.Mobile.Entities.eCountry.Portugal,
            	BrineNex.Mobile.Entities.eCountry.REPUBLIC_OF_IRELAND,
            	BrineNex.Mobile.Entities.eCountry.Romania,
            	BrineNex.Mobile.Entities.eCountry.Russia,
            	BrineNex.Mobile.Entities.eCountry.Serbia,
            	BrineNex.Mobile.Entities.eCountry.Singapore,
            	BrineNex.Mobile.Entities.eCountry.Slovakia,
            	BrineNex.Mobile.Entities.eCountry.Slovenia,
            	BrineNex.Mobile.Entities.eCountry.SOUTH_AFRICA,
            	BrineNex.Mobile.Entities.eCountry.Spain,
            	BrineNex.Mobile.Entities.eCountry.SWEDEN,
            	BrineNex.Mobile.Entities.eCountry.Switzerland,
            	BrineNex.Mobile.Entities.eCountry.Ukraine,
            	BrineNex.Mobile.Entities.eCountry.UNITED_KINGDOM
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eCountry.UNKNOWN));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eCurrency), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eCurrency.Others,
            	BrineNex.Mobile.Entities.eCurrency.USD,
            	BrineNex.Mobile.Entities.eCurrency.ARS,
            	BrineNex.Mobile.Entities.eCurrency.AUD,
            	BrineNex.Mobile.Entities.eCurrency.BRL,
            	BrineNex.Mobile.Entities.eCurrency.CNY,
            	BrineNex.Mobile.Entities.eCurrency.CZK,
            	BrineNex.Mobile.Entities.eCurrency.DKK,
            	BrineNex.Mobile.Entities.eCurrency.EUR,
            	BrineNex.Mobile.Entities.eCurrency.GBP,
            	BrineNex.Mobile.Entities.eCurrency.HKD,
            	BrineNex.Mobile.Entities.eCurrency.HUF,
            	BrineNex.Mobile.Entities.eCurrency.INR,
            	BrineNex.Mobile.Entities.eCurrency.JPY,
            	BrineNex.Mobile.Entities.eCurrency.NOK,
            	BrineNex.Mobile.Entities.eCurrency.NZD,
            	BrineNex.Mobile.Entities.eCurrency.PLN,
            	BrineNex.Mobile.Entities.eCurrency.RUB,
            	BrineNex.Mobile.Entities.eCurrency.SEK,
            	BrineNex.Mobile.Entities.eCurrency.TRY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eCurrency.Unknown));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eDataItemId), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eDataItemId.BOILER_VERSION,
            	BrineNex.Mobile.Entities.eDataItemId.CH_MEASURED_GAS_VALVE,
            	BrineNex.Mobile.Entities.eDataItemId.CH_MEAS_FLOW_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.CH_RECOVERY_FUNCTION_STATUS,
            	BrineNex.Mobile.Entities.eDataItemId.CH_RETURN_SET,
            	BrineNex.Mobile.Entities.eDataItemId.CH_RETURN_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.CH_SET_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.CH_TIME_PROGRAM_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.CH_WATER_PRESSURE,
            	BrineNex.Mobile.Entities.eDataItemId.CURRENT_WIFI_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_ECO_CONFORT_FUNCTION,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_ECO_MAX_PRODUCTION_SET,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_ECO_RECOVERY_FUNCTION,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_FLOW,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_MEASURED_GAS_VALVE,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_MEAS_FLOW_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.DhwMode,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_SET_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_TIME_PROGRAM_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.DHW_TIME_PROGRAM_STATE,
            	BrineNex.Mobile.Entities.eDataItemId.DWH_COMFORT_FUNCTION,
            	BrineNex.Mobile.Entities.eDataItemId.ENABLE_CH_VS_OTH,
            	BrineNex.Mobile.Entities.eDataItemId.HEAT_COOL_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.HP_CASCADE_CONFIG,
            	BrineNex.Mobile.Entities.eDataItemId.HP_SILENT_MODE_1,
            	BrineNex.Mobile.Entities.eDataItemId.HP_SILENT_MODE_2,
            	BrineNex.Mobile.Entities.eDataItemId.HP_SILENT_MODE_3,
            	BrineNex.Mobile.Entities.eDataItemId.HYBRID_HM_OVERRIDE,
            	BrineNex.Mobile.Entities.eDataItemId.HYBRID_OPERATIVE_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.HYBRID_OPERATIVE_MODE_PS,
            	BrineNex.Mobile.Entities.eDataItemId.HYBRID_PS_OVERRIDE,
            	BrineNex.Mobile.Entities.eDataItemId.OPERATIVE_MODE_CH,
            	BrineNex.Mobile.Entities.eDataItemId.OutsideTemp,
            	BrineNex.Mobile.Entities.eDataItemId.PLUS_ENABLE,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_1_CHRONO_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_1_COMFORT_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_1_MAN_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_1_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_1_NIGHT_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_2_CHRONO_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_2_COMFORT_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_2_MAN_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_2_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.RAS_ZONE_2_NIGHT_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.START_DEFROSTING,
            	BrineNex.Mobile.Entities.eDataItemId.SUMMERWINTER_SELECTION,
            	BrineNex.Mobile.Entities.eDataItemId.THERMOREGMODE_COOL,
            	BrineNex.Mobile.Entities.eDataItemId.THERMOREGMODE_HEAT,
            	BrineNex.Mobile.Entities.eDataItemId.THERMOREG_ZONE_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.WATER_PRESSURE_EU,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_1_TEMP_MA_SET,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_2_TEMP_MA_SET,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_BAL_MODE_CH_ZN_1,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_BAL_MODE_CH_ZN_2,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_BAL_MODE_CH_ZN_3,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_ENABLE_CHZONE_2,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_ENABLE_CHZONE_3,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.ZONE_TEMP_REQUEST,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_DESIRED_OPERATIVE_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.POD_PUT_SELECT_EMERGENCY_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.POD_PUT_SET_DELTA_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.POD_PUT_ON_PROT_TIME,
            	BrineNex.Mobile.Entities.eDataItemId.POD_PUT_T3_LIMIT,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_SLP_OPERATIVE_MODE,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_ANTIPENDULUM_DELTA_TEMP,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_ANTIPENDULUM_PROT_TIME,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_DEFROSTING_START,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_DEFROSTING_STOP,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_EXCH_ADAPT_MIN_TIME,
            	BrineNex.Mobile.Entities.eDataItemId.POD_SELECT_MAX_DEFR_TIME
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eDataItemId.APPLICATION_STATUS));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eDataItemKind), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eDataItemKind.COMFORT,
            	BrineNex.Mobile.Entities.eDataItemKind.ECO,
            	BrineNex.Mobile.Entities.eDataItemKind.SENTRY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eDataItemKind.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eDataItemSemantic), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eDataItemSemantic.TIME_STAMP,
            	BrineNex.Mobile.Entities.eDataItemSemantic.PARTY_TIME,
            	BrineNex.Mobile.Entities.eDataItemSemantic.DURATION,
            	BrineNex.Mobile.Entities.eDataItemSemantic.OTHER
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eDataItemSemantic.NORMAL));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eDhwMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eDhwMode.COMFORT,
            	BrineNex.Mobile.Entities.eDhwMode.ECO,
            	BrineNex.Mobile.Entities.eDhwMode.SENTRY,
            	BrineNex.Mobile.Entities.eDhwMode.BOOST,
            	BrineNex.Mobile.Entities.eDhwMode.AUTO,
            	BrineNex.Mobile.Entities.eDhwMode.HYBRID
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eDhwMode.INVALID));
            // TOTAL is listed here and NONE is held back, the reverse of the DTO registration.
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eEnergyAccountPeriod), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eEnergyAccountPeriod.LastMonth,
            	BrineNex.Mobile.Entities.eEnergyAccountPeriod.LAST_YEAR,
            	BrineNex.Mobile.Entities.eEnergyAccountPeriod.LAST_13_MONTHLY_PERIODS,
            	BrineNex.Mobile.Entities.eEnergyAccountPeriod.LAST_3_YEARS,
            	BrineNex.Mobile.Entities.eEnergyAccountPeriod.TOTAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eEnergyAccountPeriod.NONE));
            // CH2 is held back, so it is not among the registered values while CH, CR2 and DHW2
            // are.
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eEnergyKind), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eEnergyKind.DHW,
            	BrineNex.Mobile.Entities.eEnergyKind.DHW2,
            	BrineNex.Mobile.Entities.eEnergyKind.CR,
            	BrineNex.Mobile.Entities.eEnergyKind.CR2,
            	BrineNex.Mobile.Entities.eEnergyKind.CH
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eEnergyKind.CH2));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eEnergyUsage), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eEnergyUsage.Ch,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH2,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH3,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH4,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH5,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH6,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH7,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH8,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH9,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH10,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH11,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH12,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH13,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH14,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH15,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH16,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH17,
            	BrineNex.Mobile.Entities.eEnergyUsage.CH18,
            	BrineNex.Mobile.Entities.eEnergyUsage.Dhw,
            	BrineNex.Mobile.Entities.eEnergyUsage.CR,
            	BrineNex.Mobile.Entities.eEnergyUsage.CR2,
            	BrineNex.Mobile.Entities.eEnergyUsage.CR3,
            	BrineNex.Mobile.Entities.eEnergyUsage.CR4,
            	BrineNex.Mobile.Entities.eEnergyUsage.STD_BY,
            	BrineNex.Mobile.Entities.eEnergyUsage.TOTAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eEnergyUsage.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eGasType), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eGasType.Liquid,
            	BrineNex.Mobile.Entities.eGasType.Oil,
            	BrineNex.Mobile.Entities.eGasType.Propane,
            	BrineNex.Mobile.Entities.eGasType.Natural,
            	BrineNex.Mobile.Entities.eGasType.Undefined
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eGasType.Invalid));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eGeofenceEvent), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eGeofenceEvent.AWAY,
            	BrineNex.Mobile.Entities.eGeofenceEvent.DEVICE_COMMUNITY_ENTER,
            	BrineNex.Mobile.Entities.eGeofenceEvent.DEVICE_COMMUNITY_EXIT,
            	BrineNex.Mobile.Entities.eGeofenceEvent.DEVICE_COMMUNITY_TOGETHER,
            	BrineNex.Mobile.Entities.eGeofenceEvent.LIKELY_AWAY,
            	BrineNex.Mobile.Entities.eGeofenceEvent.LIKELY_HOME,
            	BrineNex.Mobile.Entities.eGeofenceEvent.SET_MANUAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eGeofenceEvent.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eGwLinkType), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eGwLinkType.LAN_TCP,
            	BrineNex.Mobile.Entities.eGwLinkType.DNS_MQTT,
            	BrineNex.Mobile.Entities.eGwLinkType.URL_WEBSOCKET
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eGwLinkType.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eGwPlatform), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eGwPlatform.V1_NET_MF,
            	BrineNex.Mobile.Entities.eGwPlatform.V1_ESP8266,
            	BrineNex.Mobile.Entities.eGwPlatform.WinLAN
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eGwPlatform.UNKNOWN));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eGwSystemType), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eGwSystemType.HYBRID,
            	BrineNex.Mobile.Entities.eGwSystemType.WATER_HEATER,
            	BrineNex.Mobile.Entities.eGwSystemType.WInLAN,
            	BrineNex.Mobile.Entities.eGwSystemType.WInLAN_HTP,
            	BrineNex.Mobile.Entities.eGwSystemType.WInLAN_NOT_HTP
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eGwSystemType.UNKNOWN));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eHeatingType), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eHeatingType.Heating,
            	BrineNex.Mobile.Entities.eHeatingType.Cooling,
            	BrineNex.Mobile.Entities.eHeatingType.Hybrid
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eHeatingType.Unknown));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eHpCascadeConfig), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eHpCascadeConfig.NOT_ACTIVE,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_MST,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_STN1_W,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_STN2_W,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_STN3_W,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_STN_W,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_STN1_G,
            	BrineNex.Mobile.Entities.eHpCascadeConfig.ACTIVE_STN2_G
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eHpCascadeConfig.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eHpSystemHydraulicScheme), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Tubes2,
            	BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Tubes3,
            	BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Tubes4,
            	BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Two_Tubes_UF,
            	BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Tubes_UF_T1,
            	BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Tubes_UF_T2_UF
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eHpSystemHydraulicScheme.Unknown));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eHybridMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eHybridMode.DHW_HP_CH_BOILER,
            	BrineNex.Mobile.Entities.eHybridMode.CH_HP_BOILER,
            	BrineNex.Mobile.Entities.eHybridMode.CH_NO_HP_BOILER
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eHybridMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eHybridSystemHydraulicScheme), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eHybridSystemHydraulicScheme.Tubes2,
            	BrineNex.Mobile.Entities.eHybridSystemHydraulicScheme.Tubes3,
            	BrineNex.Mobile.Entities.eHybridSystemHydraulicScheme.Tubes4
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eHybridSystemHydraulicScheme.Unknown));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eHybridTankChargeMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eHybridTankChargeMode.HP,
            	BrineNex.Mobile.Entities.eHybridTankChargeMode.BOILER,
            	BrineNex.Mobile.Entities.eHybridTankChargeMode.HP_T2_BOILER_T3
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eHybridTankChargeMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eMeasurementSystem), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eMeasurementSystem.Metric,
            	BrineNex.Mobile.Entities.eMeasurementSystem.IMPERIAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eMeasurementSystem.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eMenuItem), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND,
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND_AWAY,
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND_DMO,
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND_HOT,
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND_NORMAL,
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND_SUMMER,
            	BrineNex.Mobile.Entities.eMenuItem.BACKGROUND_SWITCHED_OFF,
            	BrineNex.Mobile.Entities.eMenuItem.COMMON,
            	BrineNex.Mobile.Entities.eMenuItem.CUSTOM1,
            	BrineNex.Mobile.Entities.eMenuItem.CUSTOM2,
            	BrineNex.Mobile.Entities.eMenuItem.CUSTOM3,
            	BrineNex.Mobile.Entities.eMenuItem.D7DAYS,
            	BrineNex.Mobile.Entities.eMenuItem.DHW,
            	BrineNex.Mobile.Entities.eMenuItem.DIRECT_ZONE,
            	BrineNex.Mobile.Entities.eMenuItem.GENERAL,
            	BrineNex.Mobile.Entities.eMenuItem.HOLIDAY,
            	BrineNex.Mobile.Entities.eMenuItem.HYBRID,
            	BrineNex.Mobile.Entities.eMenuItem.KEYS,
            	BrineNex.Mobile.Entities.eMenuItem.MAIN_SETTINGS,
            	BrineNex.Mobile.Entities.eMenuItem.MANUAL,
            	BrineNex.Mobile.Entities.eMenuItem.OFF,
            	BrineNex.Mobile.Entities.eMenuItem.SENSORS,
            	BrineNex.Mobile.Entities.eMenuItem.SUMMER,
            	BrineNex.Mobile.Entities.eMenuItem.TODAY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eMenuItem.NOT_USED));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.ePilotLearningLevel), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.ePilotLearningLevel.NOT_ACTIVE,
            	BrineNex.Mobile.Entities.ePilotLearningLevel.QUICK,
            	BrineNex.Mobile.Entities.ePilotLearningLevel.BALANCED,
            	BrineNex.Mobile.Entities.ePilotLearningLevel.COMFORT
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.ePilotLearningLevel.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.ePlantMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.ePlantMode.DHW,
            	BrineNex.Mobile.Entities.ePlantMode.OFF_ECO_FROST,
            	BrineNex.Mobile.Entities.ePlantMode.Off,
            	BrineNex.Mobile.Entities.ePlantMode.PARTY,
            	BrineNex.Mobile.Entities.ePlantMode.Summer,
            	BrineNex.Mobile.Entities.ePlantMode.Winter
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.ePlantMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eProgId), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eProgId.SLP_DHW_POST_CIRC,
            	BrineNex.Mobile.Entities.eProgId.SLP_T2_SET_UNF_START,
            	BrineNex.Mobile.Entities.eProgId.SLP_T2_SET_UNF_STOP,
            	BrineNex.Mobile.Entities.eProgId.SLP_DHW_PRIORITY_EN,
            	BrineNex.Mobile.Entities.eProgId.SLP_DHW_ANTILEG_EN,
            	BrineNex.Mobile.Entities.eProgId.SLP_DHW_ANTILEG_CYC_ST,
            	BrineNex.Mobile.Entities.eProgId.SLP_HM_ST_HYS,
            	BrineNex.Mobile.Entities.eProgId.SLP_HM_ST_HYS_HC,
            	BrineNex.Mobile.Entities.eProgId.SLP_MODE,
            	BrineNex.Mobile.Entities.eProgId.SLP_ZONE_MODE,
            	BrineNex.Mobile.Entities.eProgId.SLP_DHW_MODE,
            	BrineNex.Mobile.Entities.eProgId.SLP_DHW_TEMP,
            	BrineNex.Mobile.Entities.eProgId.SLP_V_FAN_SPEED,
            	BrineNex.Mobile.Entities.eProgId.SLP_V_IN_T,
            	BrineNex.Mobile.Entities.eProgId.SLP_FROST_TEMP,
            	BrineNex.Mobile.Entities.eProgId.SLP_ECO_TEMP
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eProgId.NONE));
            // ALL is listed as an ordinary value here; NONE is held back.
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eSequenceKind), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eSequenceKind.ALL,
            	BrineNex.Mobile.Entities.eSequenceKind.Ch,
            	BrineNex.Mobile.Entities.eSequenceKind.CH2,
            	BrineNex.Mobile.Entities.eSequenceKind.CH3,
            	BrineNex.Mobile.Entities.eSequenceKind.CR,
            	BrineNex.Mobile.Entities.eSequenceKind.Dhw,
            	BrineNex.Mobile.Entities.eSequenceKind.ECO,
            	BrineNex.Mobile.Entities.eSequenceKind.FROST,
            	BrineNex.Mobile.Entities.eSequenceKind.CR2,
            	BrineNex.Mobile.Entities.eSequenceKind.DHW2,
            	BrineNex.Mobile.Entities.eSequenceKind.DIRECTZONE,
            	BrineNex.Mobile.Entities.eSequenceKind.HOLIDAY,
            	BrineNex.Mobile.Entities.eSequenceKind.HOMEADDRESS,
            	BrineNex.Mobile.Entities.eSequenceKind.HYBRID,
            	BrineNex.Mobile.Entities.eSequenceKind.OPERATIVE_MODE,
            	BrineNex.Mobile.Entities.eSequenceKind.STD_BY,
            	BrineNex.Mobile.Entities.eSequenceKind.USER_SWITCH,
            	BrineNex.Mobile.Entities.eSequenceKind.ControlledBy,
            	BrineNex.Mobile.Entities.eSequenceKind.ZoneEnabled
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eSequenceKind.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eSequencePeriod), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eSequencePeriod.TENDAYS,
            	BrineNex.Mobile.Entities.eSequencePeriod.THISMONTH,
            	BrineNex.Mobile.Entities.eSequencePeriod.THISYEAR,
            	BrineNex.Mobile.Entities.eSequencePeriod.TOTAL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eSequencePeriod.THISWEEK));
            // NONE is a listed value in this enum; INVALID is the held-back one.
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eSlpManualOrProgram), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eSlpManualOrProgram.Manual,
            	BrineNex.Mobile.Entities.eSlpManualOrProgram.Program,
            	BrineNex.Mobile.Entities.eSlpManualOrProgram.NONE
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eSlpManualOrProgram.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eSlpOperMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eSlpOperMode.PROGRAM,
            	BrineNex.Mobile.Entities.eSlpOperMode.MANUAL_HEATING,
            	BrineNex.Mobile.Entities.eSlpOperMode.MANUAL_COOLING,
            	BrineNex.Mobile.Entities.eSlpOperMode.OTHER_MANUAL,
            	BrineNex.Mobile.Entities.eSlpOperMode.SERVICE
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eSlpOperMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eTimeProgKind), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eTimeProgKind.Standard,
            	BrineNex.Mobile.Entities.eTimeProgKind.WeekEnd,
            	BrineNex.Mobile.Entities.eTimeProgKind.CustomWeek
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eTimeProgKind.Unknown));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eVirtHeatRequestMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eVirtHeatRequestMode.DISABLED,
            	BrineNex.Mobile.Entities.eVirtHeatRequestMode.islandMode,
            	BrineNex.Mobile.Entities.eVirtHeatRequestMode.packageCommon
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eVirtHeatRequestMode.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eVirtOperativeMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eVirtOperativeMode.OFF,
            	BrineNex.Mobile.Entities.eVirtOperativeMode.AUTO,
            	BrineNex.Mobile.Entities.eVirtOperativeMode.MANUAL_COOLING,
            	BrineNex.Mobile.Entities.eVirtOperativeMode.MANUAL_HEATING
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eVirtOperativeMode.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eVirtThermoregModeCool), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eVirtThermoregModeCool.OFF,
            	BrineNex.Mobile.Entities.eVirtThermoregModeCool.ON_NOT_TSET,
            	BrineNex.Mobile.Entities.eVirtThermoregModeCool.ON_TSET
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eVirtThermoregModeCool.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eVirtThermoregModeHeat), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eVirtThermoregModeHeat.OFF,
            	BrineNex.Mobile.Entities.eVirtThermoregModeHeat.ON_NOT_TSET,
            	BrineNex.Mobile.Entities.eVirtThermoregModeHeat.ON_TSET_WITH_9TEMP,
            	BrineNex.Mobile.Entities.eVirtThermoregModeHeat.ON_TSET_WITH_CELSIUS,
            	BrineNex.Mobile.Entities.eVirtThermoregModeHeat.ON_TSET_WITH_FAHRENHEIT
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eVirtThermoregModeHeat.NONE));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eVmcState), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eVmcState.ON_AUTO_1,
            	BrineNex.Mobile.Entities.eVmcState.ON_AUTO_2,
            	BrineNex.Mobile.Entities.eVmcState.ON_QUICK,
            	BrineNex.Mobile.Entities.eVmcState.OFF_READY
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eVmcState.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eAppRatingType), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eAppRatingType.ANALYTICS_ID,
            	BrineNex.Mobile.Entities.eAppRatingType.APP_RATING,
            	BrineNex.Mobile.Entities.eAppRatingType.APP_RATING_EU
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eAppRatingType.None));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eWeather), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eWeather.Cloudy,
            	BrineNex.Mobile.Entities.eWeather.FAIR,
            	BrineNex.Mobile.Entities.eWeather.FOGGY,
            	BrineNex.Mobile.Entities.eWeather.Rainstorm,
            	BrineNex.Mobile.Entities.eWeather.SANDSTORM,
            	BrineNex.Mobile.Entities.eWeather.SNOWY,
            	BrineNex.Mobile.Entities.eWeather.SUNNY,
            	BrineNex.Mobile.Entities.eWeather.THUNDERSTORM,
            	BrineNex.Mobile.Entities.eWeather.WINDSTORM,
            	BrineNex.Mobile.Entities.eWeather.WINTER_CLOUDY,
            	BrineNex.Mobile.Entities.eWeather.WINTER_FAIR,
            	BrineNex.Mobile.Entities.eWeather.WINTER_FOGGY,
            	BrineNex.Mobile.Entities.eWeather.WINTER_RAINSTORM,
            	BrineNex.Mobile.Entities.eWeather.WINTER_SANDSTORM,
            	BrineNex.Mobile.Entities.eWeather.WINTER_SNOWY,
            	BrineNex.Mobile.Entities.eWeather.WINTER_SUNNY,
            	BrineNex.Mobile.Entities.eWeather.WINTER_THUNDERSTORM,
            	BrineNex.Mobile.Entities.eWeather.WINTER_WINDSTORM
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eWeather.INVALID));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eWeatherProvider), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eWeatherProvider.SYVONO,
            	BrineNex.Mobile.Entities.eWeatherProvider.ACCUWEATHER,
            	BrineNex.Mobile.Entities.eWeatherProvider.JOFRIEL
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eWeatherProvider.None));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eZoneEnergySource), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eZoneEnergySource.Boiler,
            	BrineNex.Mobile.Entities.eZoneEnergySource.HeatPump,
            	BrineNex.Mobile.Entities.eZoneEnergySource.Both
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eZoneEnergySource.Unknown));
            EnumHelper.Register(typeof(BrineNex.Mobile.Entities.eZoneMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Entities.eZoneMode.Off,
            	BrineNex.Mobile.Entities.eZoneMode.CHRONO,
            	BrineNex.Mobile.Entities.eZoneMode.NIGHT,
            	BrineNex.Mobile.Entities.eZoneMode.COMFORT
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Entities.eZoneMode.Invalid));
            // Yearly is held back rather than listed, so only DayOfWeek, FullWeek and Monthly are
            // registered values.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Heating.Consumptions.eChartPeriod), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartPeriod.DayOfWeek,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartPeriod.FullWeek,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartPeriod.Monthly
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Heating.Consumptions.eChartPeriod.Yearly));
            // Month is held back; Day and Week_0 through Week_3 are the listed values.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries.Day,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries.Week_0,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries.Week_1,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries.Week_2,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries.Week_3
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Heating.Consumptions.eChartSeries.Month));
            // EnergyTotalCheckBox is held back rather than listed.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Heating.Consumptions.eEnergy), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eEnergy.EnergyTotal,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eEnergy.ThermalCH,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eEnergy.ThermalDHW,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eEnergy.ElectricHp
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Heating.Consumptions.eEnergy.EnergyTotalCheckBox));
            // PageSlider is held back; only Horizontal and Vertical are listed.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Heating.Consumptions.eViewMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eViewMode.Horizontal,
            	BrineNex.Mobile.Presentation.Heating.Consumptions.eViewMode.Vertical
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Heating.Consumptions.eViewMode.PageSlider));
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Heating.JsModels.eMode), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Heating.JsModels.eMode.Simple,
            	BrineNex.Mobile.Presentation.Heating.JsModels.eMode.Advanced
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Heating.JsModels.eMode.Unknown));
            // Settings is held back rather than listed alongside the other question categories.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Support.eFrequentQuestion), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Support.eFrequentQuestion.Boiler,
            	BrineNex.Mobile.Presentation.Support.eFrequentQuestion.General,
            	BrineNex.Mobile.Presentation.Support.eFrequentQuestion.HeatPump,
            	BrineNex.Mobile.Presentation.Support.eFrequentQuestion.Heating,
            	BrineNex.Mobile.Presentation.Support.eFrequentQuestion.Maintenance
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Support.eFrequentQuestion.Settings));
            // ApplicationInconsistency is held back rather than listed.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Support.eTopQuestion), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Support.eTopQuestion.AppInformativeDimension,
            	BrineNex.Mobile.Presentation.Support.eTopQuestion.AppTuning,
            	BrineNex.Mobile.Presentation.Support.eTopQuestion.Configuration,
            	BrineNex.Mobile.Presentation.Support.eTopQuestion.ErrorsMalfunctions,
            	BrineNex.Mobile.Presentation.Support.eTopQuestion.Network,
            	BrineNex.Mobile.Presentation.Support.eTopQuestion.WaterTemperature
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Support.eTopQuestion.ApplicationInconsistency));
            // The V1 and V2 variants are separate members, and each gets its own display string.
            // NotDefined is held back.
            EnumHelper.Register(typeof(BrineNex.Mobile.Presentation.Tutorials.ePoi), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.CheckWithAddWizard,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.DHW_PilotLevel,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.ECO_FROST_TemperaturesAndActivationPeriod_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.ECO_FROST_TemperaturesAndActivationPeriod_V2,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.ETA,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.FROST_PROT_TemperaturesAndActivationPeriod_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.FROST_PROT_TemperaturesAndActivationPeriod_V2,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.FixedTemperatureTypeView,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.FixedTemperatureTypeView_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.HeatPumpPilotLearningLevelsDescription,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.HomeMonitorWater,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.HomeMonitorWater_V2,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.HomeMonitorZones_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.HomeMonitorZones_V2,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.OFFWarnings,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.OperativeModeSelection_Emergency_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.OperativeModeSelection_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.OperativeModeSelection_V2,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.ProgrammingTypeView_V1,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.RoomTemperaturesView,
            	BrineNex.Mobile.Presentation.Tutorials.ePoi.WinLANView_V2
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.Presentation.Tutorials.ePoi.NotDefined));
            // This enum has the same member names as BrineNex.Mobile.Entities.eCountry but is a
            // distinct type, so it needs its own registration.
            EnumHelper.Register(typeof(BrineNex.Mobile.WiFiConfiguration.eCountry), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.WiFiConfiguration.eCountry.ALBANIA,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.AUSTRALIA,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Austria,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Belgium,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Bulgaria,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.BOSNIA_HERZEGOVINA,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Croatia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Cyprus,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.CzechRepublic,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Denmark,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Estonia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.FIJI,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.FINLAND,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.France,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Germany,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Greece,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Netherlands,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.HongKong,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Hungary,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.India,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Indonesia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Italy,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.KOSOVO,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Latvia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Lithuania,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.MACEDONIA,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.MAURITIUS,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.MONTENEGRO,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.NEW_ZEALAND,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.NORWAY,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Poland,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Portugal,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Ireland,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Romania,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Russia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Serbia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Singapore,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Slovakia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Slovenia,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.SOUTH_AFRICA,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Spain,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.SWEDEN,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Switzerland,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.Ukraine,
            	BrineNex.Mobile.WiFiConfiguration.eCountry.GreatBritain
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), EnumHelper<BrineNex.Mobile.WiFiConfiguration.eCountry>.Invalid));
            // Only OPEN and SHARED are listed; INVALID is held back.
            EnumHelper.Register(typeof(BrineNex.Mobile.WiFiConfiguration.eWepAuth), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.WiFiConfiguration.eWepAuth.Open,
            	BrineNex.Mobile.WiFiConfiguration.eWepAuth.SharedKey
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), EnumHelper<BrineNex.Mobile.WiFiConfiguration.eWepAuth>.Invalid));
            EnumHelper.Register(typeof(BrineNex.Mobile.WiFiConfiguration.eWiFiAuth), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth.Open,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth.SHARED,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth.AUTOMATIC,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth.Wpa,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth.Wpa2
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), EnumHelper<BrineNex.Mobile.WiFiConfiguration.eWiFiAuth>.Invalid));
            // Mode values (INFRASTRUCTURE, AD_HOC) and security values share one enum and one
            // list.
            EnumHelper.Register(typeof(BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.INFRASTRUCTURE,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.AD_HOC,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.Open,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.WEP,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.Wpa,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.Wpa2
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), BrineNex.Mobile.WiFiConfiguration.eWiFiAuth4HiddenNetworks.INVALID));
            // A two-state list; INVALID is held back, so it is not among the registered values.
            EnumHelper.Register(typeof(BrineNex.Mobile.WiFiConfiguration.eWiFiDhcp), new EnumHelper.TypeInfo(false, new List<object>
            {
            	BrineNex.Mobile.WiFiConfiguration.eWiFiDhcp.Off,
            	BrineNex.Mobile.WiFiConfiguration.eWiFiDhcp.On
            }.Select(j => new UtilsLite.Pair<object, string>(j, j.ToString())).ToArray(), EnumHelper<BrineNex.Mobile.WiFiConfiguration.eWiFiDhcp>.Invalid));
        }
    }
}
