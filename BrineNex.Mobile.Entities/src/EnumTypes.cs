/*
 * Declares the enumerations shared by the entities, the DTO mapping and the local SQLite tables.
 * Members of enums tagged with sqlite-net's StoreAsText are written to columns as their names and
 * read back by parsing those names, so for them a rename changes what stored rows mean while
 * renumbering does not. Enums without the tag are stored as numbers wherever a column holds them,
 * so there the reverse holds. Many enums start with an implicitly numbered run and then continue
 * with explicit numbers, so a member inserted inside the run shifts every later implicit value.
 * Several members share a value as aliases, and .NET does not guarantee which of those names
 * ToString returns.
 */
using System;
using SQLite;

namespace BrineNex.Mobile.Entities
{
    #region GeneralPurpose

    /// <summary>
    /// The first 24 kinds follow the cloud's action codes 1 to 24 one to one (see the enum mapping
    /// loader); the kinds after them are shown by the operation history page only.
    /// </summary>
    [StoreAsText]
    public enum eActionKind
    {
        /// <summary>
        /// Holiday fixes 1 and the rest count on implicitly, so AdvancedSanitarySettings is 24 and
        /// Logout is 35, which lets DHW_MODE be 36 without a clash. A member inserted before Logout
        /// would push Logout onto 36, the value of DHW_MODE.
        /// </summary>
        Holiday = 1,
        BackupRestored,
        TemperatureChanged,
        ReplanningChanged,
        FunctionalityChanged,
        HotWaterAdditionalCycleChanged,
        LeaveReasonSet,
        StartTimeChanged,
        TimeProgInstalled,
        TimeProgRestored,
        TimeStatusChanged,
        TimeProgRemoved,
        NightModeChanged,
        DayModeChanged,
        CoolingModChanged,
        BackupManuallyPerformed,
        RestoreManuallyPerformed,
        BackupRestoreAuto,
        HeatingProgram,
        EcoMode,
        WorkMode,
        TemperatureSetpoint,
        AdvancedHeatingSettings,
        AdvancedSanitarySettings,
        PermitToWork,
        PriorityMode,
        ProgrammingsDeactivate,
        ProgrammingsActivate,
        ProgrammingsEditZone,
        ProgrammingsCopy,
        TemperatureChange,
        ModeChange,
        EditGatewayName,
        Login,
        Logout,
        /// <summary>
        /// The explicit block resumes right after Logout (35) and runs without gaps up to
        /// ZONE_ENABLE at 60.
        /// </summary>
        DHW_MODE = 36,
        DHW_SET_TEMP = 37,
        HOLIDAY_SPAN_ENABLE = 38,
        HOLIDAY_SPAN_HOURS = 39,
        HOLIDAY_SPAN_TEMP = 40,
        MEASUREMENT_SYSTEM = 41,
        NONE = 42,
        ON_OFF = 43,
        POD_SET_DEFROSTING_START = 44,
        POD_SET_DEFROSTING_STOP = 45,
        POD_SET_DELTA_TEMP = 46,
        POD_SET_DELTA_TEMP_ANTIPENDULUM = 47,
        POD_SET_EMERGENCY_TEMP = 48,
        POD_SET_EXCH_ADAPT_MIN_TIME = 49,
        POD_SET_MAX_TIME_DEFROSTING = 50,
        POD_SET_OP_MODE = 51,
        POD_SET_SLP_OP_MODE = 52,
        POD_SET_T3_LIMIT = 53,
        POD_SET_TIME_PROTECTION = 54,
        POD_SET_TIME_PROTECT_ANTIPENDULUM = 55,
        SLP_FUNCTION_STEP1 = 56,
        USER_SET_TEMP_HEATING = 57,
        VENT_FAN_SPEED = 58,
        WINTER_SUMMER = 59,
        ZONE_ENABLE = 60,
    }

    /// <summary>
    /// BSB hot water operating mode, in the gateway's numbering (0 off, 1 on, 2 eco).
    /// </summary>
    public enum eBsbDhwMode
    {
        /// <summary>
        /// Off is fixed at 0 and On and Eco follow at 1 and 2. COMFORT, INVALID and SENTRY continue
        /// at 3, 4 and 5, past the three gateway values the summary names.
        /// </summary>
        Off = 0,
        On,
        Eco,
        COMFORT = 3,
        INVALID = 4,
        SENTRY = 5,
    }

    /// <summary>
    /// BSB zone operating mode, in the gateway's numbering 0 to 3 (mapped one to one to the cloud
    /// code). Auto is the time program mode; a zone on holiday stays in it (VacationMode), the
    /// holiday being looked up by the predictor.
    /// </summary>
    public enum eBsbZoneMode
    {
        /// <summary>
        /// Off, Program, Reduced and Comfort are 0 to 3, and every alias below reuses one of them.
        /// Value 1 has five names, value 3 has four, value 2 has three and value 0 has two, so
        /// ToString may return any of them and comparisons must use the value.
        /// </summary>
        Off = 0,
        Program,
        Reduced,
        Comfort,
        Auto = Program,
        VacationMode = Program,
        // The same modes under the names of the home's turn-on sheet, which is handed the zone's
        // allowed modes, and under the cloud's names (the registered display list): the home's
        // mode buttons go through every registered value.
        BsbAuto = Program,
        BsbComfort = Comfort,
        BsbReduced = Reduced,
        BsbTurnZoneOff = Off,
        CHRON = Program,
        /// <summary>
        /// INVALID is 11, well clear of 0 to 3, so it never coincides with a real mode; 4 to 10 are
        /// unused.
        /// </summary>
        INVALID = 11,
        MANUAL = Comfort,
        Manual = Comfort,
        NIGHT = Reduced,
    }

    public enum eBufferControlMode
    {
        /// <summary>
        /// Off to HybridConfort take 0 to 3 implicitly, Invalid is 4, and Value1 and Value2 follow
        /// NotActive at 6 and 7.
        /// </summary>
        Off = 0,
        Timed,
        Comfort,
        HybridConfort,
        Invalid = 4,
        NotActive = 5,
        Value1 = 6,
        Value2 = 7,
    }

    /// <summary>
    /// Explicit numeric ids, the same as the Wi-Fi configuration's country list; keep existing
    /// values unchanged and append new countries at the end.
    /// </summary>
    public enum eCountry : int
    {
        /// <summary>
        /// Italy is 1, so an uninitialized eCountry (0) is no listed country, and UNKNOWN is the
        /// highest id, 64.
        /// </summary>
        Italy = 1,
        Spain = 2,
        France = 3,
        Germany = 4,
        Hungary = 5,
        China = 6,
        GreatBritain = 7,
        Macao = 8,
        HongKong = 9,
        Poland = 10,
        Turkey = 11,
        Russia = 12,
        Romania = 13,
        Denmark = 14,
        Portugal = 15,
        Austria = 16,
        Netherlands = 17,
        Belgium = 18,
        CzechRepublic = 19,
        Ukraine = 20,
        Argentina = 21,
        Croatia = 22,
        Greece = 23,
        Belarus = 24,
        Switzerland = 25,
        Ireland = 26,
        Lithuania = 27,
        Kazakhstan = 28,
        Iran = 29,
        Liechtenstein = 30,
        Cyprus = 31,
        Serbia = 32,
        Slovakia = 33,
        Estonia = 34,
        Latvia = 35,
        Bulgaria = 36,
        Canada = 37,
        Usa = 38,
        IsleOfMan = 39,
        Morocco = 40,
        India = 41,
        Vietnam = 42,
        Singapore = 43,
        Indonesia = 44,
        Slovenia = 45,
        /// <summary>
        /// CzechRepublic (19) and CZECH (50), Netherlands (17) and HOLLAND (53), GreatBritain (7)
        /// and UNITED_KINGDOM (63), Ireland (26) and REPUBLIC_OF_IRELAND (60), and France (3) and
        /// France2 (46) are separate ids, so a lookup by one of each pair does not find rows saved
        /// under the other.
        /// </summary>
        France2 = 46,
        ALBANIA = 47,
        AUSTRALIA = 48,
        BOSNIA_HERZEGOVINA = 49,
        CZECH = 50,
        FIJI = 51,
        FINLAND = 52,
        HOLLAND = 53,
        KOSOVO = 54,
        MACEDONIA = 55,
        MAURITIUS = 56,
        MONTENEGRO = 57,
        NEW_ZEALAND = 58,
        NORWAY = 59,
        REPUBLIC_OF_IRELAND = 60,
        SOUTH_AFRICA = 61,
        SWEDEN = 62,
        UNITED_KINGDOM = 63,
        UNKNOWN = 64,
    }

    /// <summary>
    /// Stored by name, so renaming a member leaves rows saved under the old name unable to read
    /// back as it. ArgentinePeso to UnitedStatesDollar count 1 to 20 implicitly, which is why the
    /// explicit run starts at ARS = 21.
    /// </summary>
    [StoreAsText]
    public enum eCurrency
    {
        ArgentinePeso = 1,
        Euro,
        BelarusianRuble,
        ChineseYuan,
        CroatianKuna,
        CzechKoruna,
        DanishKrone,
        HongKongDollar,
        HungarianForint,
        IranianRial,
        KazakhstaniTenge,
        SwissFranc,
        MacanesePataca,
        PolishZwoty,
        RomanianLeu,
        RussianRuble,
        TurkishLira,
        UkrainianHryvnia,
        BritishPound,
        UnitedStatesDollar,
        /// <summary>
        /// The code-style names are separate members, not aliases of the spelled-out ones above:
        /// Euro is 2 while EUR is 32, and BritishPound is 19 while GBP is 34, so a check for one
        /// does not match the other.
        /// </summary>
        ARS = 21,
        AUD = 22,
        AustralianDollar = 23,
        BRL = 24,
        Bitcoin = 25,
        CNY = 26,
        CZK = 27,
        CanadianDollar = 28,
        CzechCrown = 29,
        DKK = 30,
        Dollar = 31,
        EUR = 32,
        EmiratDirham = 33,
        GBP = 34,
        HKD = 35,
        HUF = 36,
        Hungaryfont = 37,
        INR = 38,
        IndianRupee = 39,
        JPY = 40,
        JapaneseYen = 41,
        Korea = 42,
        NOK = 43,
        NZD = 44,
        NewTaiwanDollar = 45,
        NorwegianCrown = 46,
        Others = 47,
        PLN = 48,
        PolishZloty = 49,
        RUB = 50,
        SEK = 51,
        SaudiRiyal = 52,
        SingaporeDollar = 53,
        SriLankaSingaporeDollar = 54,
        SwedishCrown = 55,
        TRY = 56,
        USD = 57,
        Unknown = 58,
        YuanRenminbi = 59,
    }

    /// <summary>
    /// Data items are exchanged and stored by name (parsed from the cloud's string id), so the
    /// numbers carry no meaning; numbering starts at 1, so a default zero value matches no item.
    /// </summary>
    [StoreAsText]
    public enum eDataItemId
    {
        /// <summary>
        /// The implicit run numbers AalborgBoostSet 1 through ZOP_RHEATING_PUMP 371, so inserting
        /// an item anywhere in it renumbers every later item. The run can grow to 399 before it
        /// reaches APPLICATION_STATUS at 400; beyond that, new items would silently become aliases
        /// of the explicit ones.
        /// </summary>
        AalborgBoostSet = 1,
        AntileakActive,
        Antilegionella,
        AntilegionellaFreq,
        AntilegionellaOnOff,
        AntilegionellaSetpoint,
        AntilegionellaTemp,
        AnyBufferTemp,
        AutomaticThermoregulation,
        AutoThermoregulationType,
        BoilerReq,
        BsbContextualizedError,
        BsbHolidays,
        BsbPlantData,
        BsbZoneClimatic,
        BsbZoneData,
        BufferControlMode,
        BufferMode,
        BufferTimeProgComfortCoolingTemp,
        BufferTimeProgComfortHeatingTemp,
        BufferTimeProgEconomyCoolingTemp,
        BufferTimeProgEconomyHeatingTemp,
        BufferTimeProgMode,
        Buf_Temp_Comfort_cooling,
        Buf_Temp_Comfort_heating,
        Buf_Temp_Economy_cooling,
        Buf_Temp_Economy_heating,
        CascadeSys,
        ChFlowSetpointTemp,
        ChFlowTemp,
        ChPressure,
        ChSetpointTimeProgCoolingConfort,
        ChSetpointTimeProgCoolingEconomy,
        ChTimeProgComfortTemp,
        ChTimeProgEconomyTemp,
        CH_SETPOINT_TEMP,
        COLOR_COLD,
        COLOR_HOT,
        COMFORT,
        ComfortSetHeat,
        ComfortTempVirt,
        CommunicationStatus,
        CondensationOrDewpointSetpoint,
        CondensationSetpoint,
        ConventionalBoiler,
        CoolingBufferSetpoint,
        CoolingFlowOffset,
        CoolingFlowTemp,
        coolingTargetTempComfortInput,
        coolingTargetTempReducedInput,
        CSetPoint,
        CurrentTemperature,
        D7,
        Date,
        DewpointSetpoint,
        Dg1,
        Dg2,
        Dhw,
        DhwAntiLegio,
        DhwAutoZoneFollow,
        DhwBoiler,
        DhwComfortTemp,
        DhwMode,
        DhwMorXclDelta,
        DHWPresent,
        DhwProg,
        DhwReducedTemp,
        DhwStorageTemperature,
        DhwTemp,
        DhwTemperatureSetpoint,
        DhwTimeProgComfortTemp,
        DhwTimeProgComfortTempMin,
        DhwTimeProgEconomyTemp,
        DhwTimeProgEconomyTempMin,
        DhwWater,
        DHW_ECO,
        DHW_ENABLED,
        DHW_EXTECO,
        DHW_HOURS,
        DHW_TIMPROG_COMFORT_TEMP,
        DHW_TIMPROG_ECONOMY_TEMP,
        DistCoolingChComfortTemp,
        DistCoolingChEconomyTemp,
        EconomySetHeat,
        EconomySetpoint,
        EconomyTempVirt,
        ECO_ADAPTIVE,
        ElectricalEnergyUsageTotalSummer,
        ElectricalEnergyUsageTotalWinter,
        ELEC_COST,
        EnthalpyZoneMode,
        ErrCnt,
        ErrList,
        Error,
        EvoHybridActive,
        EvoTouchConnected,
        ExternalTemperature,
        FastPartialVacation,
        FlameModSt,
        FlameOn,
        FlameStatus,
        FlameStatusBoiler,
        FlowTemperature1,
        FlowTemperature2,
        FlowTemperature3,
        FlowTemperature4,
        GAS_COST,
        GetHomeData,
        GetZoneData,
        GetZoneDerogaString,
        GetZoneGreenWarmLevelString,
        GetZonePredictions,
        GlvAirBaseManual,
        GlvAirRiduManual,
        GlvBbpCmdUiManual,
        GWRealTime,
        HCActiveState,
        HeatingBufferSetpoint,
        HeatingCircuitPressure,
        HeatingCurveOffset,
        HeatingCurveSlope,
        HeatingElement,
        HeatingFlowOffset,
        HeatingFlowTemp,
        HeatingPumpOn,
        HeatingPumpStatus,
        heatingTargetTempComfortInput,
        heatingTargetTempReducedInput,
        HEATING_MODE,
        Holiday,
        HolidayDate,
        HolidayDeltaCH,
        HolidayDeltaDHW,
        HpCascadeSys,
        HpSys,
        HSetPoint,
        HybridBufferSetpoint,
        HybridBufferSetpointCool,
        HybridDhwSetpoint,
        HybridMode,
        HybridSys,
        HybridTankChargeMode,
        ID40_USER_DHW_TEMP,
        ID41_USER_DHW_COMF_TEMP,
        ID42_USER_DHW_ECO_TEMP,
        ID49_USER_DHW_MAX_TEMP,
        InductionBridge,
        InErrStatus,
        InputPowerTotalHours,
        IsDhwBoost,
        IsFlameOn,
        IsHeatingPumpOn,
        IsQuite,
        IsResistorOn,
        IsZonePilotOn,
        ItsDelta,
        ItsSetpoint,
        ItsSlpDelta,
        ItsSlpSetpoint,
        LCD_BACKLIGHT_INTENSITY,
        MaintenanceRecords,
        ManualModeTemp,
        MinSetpoint,
        Mode,
        ModeAutomaticHeating,
        ModePowerBoost,
        ModeSilence,
        ModeVmcImmediate,
        NextChange,
        Obj65_Name_TU,
        OnOffDhwProg,
        OutdoorTemp,
        OutdoorTempAtm,
        OutsideTemp,
        OutTemp,
        Param_EP3_ZoneVirtualThermostat1SetPoint,
        Param_EP3_ZoneVirtualThermostat2SetPoint,
        Param_PilotWireState,
        PdcDhwxh,
        PlantFeature,
        PlantMode,
        PlantOnOff,
        PlantReducedData,
        PlantState,
        PlantStatus,
        PLANT_NAME,
        PowerFract1,
        PreHeatingEnabled,
        PreHeatingOnOff,
        PreHeatingRunning,
        PreHeatingTemp,
        PreheatProcessStatus,
        PreheatStatus,
        PWMinTemp,
        RaldetraZoneData,
        RaldetraZoneSettings,
        ReducedSetpoint,
        RelativeHumidity,
        SetAutomaticThermoregulation,
        SetPointAdjustment,
        SettableTemperatureLowerLimitWhileCooling,
        SettableTemperatureLowerLimitWhileHeating,
        SettableTemperatureUpperLimitWhileCooling,
        SettableTemperatureUpperLimitWhileHeating,
        Setting_ChComfortSetPointTemperature,
        Setting_ChEconomySetPointTemperature,
        Setting_CoolComfortSetPointTemperature,
        Setting_CoolEconomySetPointTemperature,
        Setting_DhwProgComfortSetPointTemperature,
        Setting_DhwProgEconomySetPointTemperature,
        Setting_SLP_DhwComfortSetPointTemperature,
        Setting_SLP_DhwEconomySetPointTemperature,
        Setting_SLP_PreHeatingIsActive,
        ShpManualOrProgram,
        ShpRipSummerManual,
        SimpleOperationMode,
        SlowPartialVacation,
        SlpAntiLegionellaCycleFlag,
        SlpAntiLegionellaCyclePrehFlag,
        SlpAntilegionellaOnOff,
        SlpBoost60MinFlag,
        SlpChronoMode,
        SlpComfortTemp,
        SLPComfortTemperature,
        SLPComfortTemperatureFP,
        SlpDesiredDhwTemp,
        SlpDhwComfortTemp,
        SlpDhwEconomyTemp,
        SlpDhwGreenTemp,
        SlpDhwMode,
        SlpDhwOperMode,
        SlpDhwProgOrManual,
        SlpDhwReducedTemp,
        SlpDhwStatus,
        SlpDhwTempMax,
        SlpDhwTempMin,
        SLPEconomyTemperature,
        SlpGreenTemp,
        SlpHcHpAvailable,
        SlpHcHpSupported,
        SlpManualOrProgram,
        SLPManualOrProgramming,
        SlpMaxTempLimitation,
        SlpMeasuredDhwTemp,
        SlpMeasuredTemp,
        SlpMinTempLimitation,
        SlpOnOff,
        SlpOperMode,
        SlpPreheatingOnOff,
        SlpProgramOrManual,
        SlpReducedTemp,
        SlpSetTemp,
        SlpStateDHW,
        SlpTemporaryBoostOnOff,
        SolarPump,
        SpElectric,
        SpGas,
        SpTempSummer,
        SpTempSummerCool,
        SpTempWinter,
        SpTempWinterCool,
        Status,
        SystemFlowTemp,
        TargetCoolTemp,
        TargetHeatTemp,
        TDhw,
        TDhwMode,
        TDhwSet,
        TDhwSetOverride,
        Temp,
        TempComfort,
        TempEconomy,
        Temperature,
        TemperatureExternal,
        TempSetRoomComfortC,
        TempSetRoomComfortVzC,
        THotWaterSet,
        Time,
        TimeProgAcsW,
        TimeProgData,
        TimeProgEntries_Binary_CH,
        TimeProgEntries_Binary_DHW,
        TimeProgEntries_Iterative_CH,
        TimeProgEntries_Iterative_DHW,
        TimeProgMode_Binary_CH,
        TimeProgMode_Binary_DHW,
        TimeProgMode_Iterative_CH,
        TimeProgMode_Iterative_DHW,
        TimerTemp,
        TIMPROG_COMFORT_TEMP,
        TIMPROG_ECONOMY_TEMP,
        TIMPROG_OUTSIDE_TEMP,
        TotalOpTime,
        TS_BackLogTempDelta_Rd,
        TS_BackLogTempOffset_Rd,
        TS_CH_SETTINGA_OFFSET_IN,
        TS_CH_SETTINGA_OFFSET_OUT,
        TS_CH_SETTINGA_TEMP_OUT,
        TS_CH_SETTINGB_OFFSET_IN,
        TS_CH_SETTINGB_OFFSET_OUT,
        TS_ELECTRIC_HEATER,
        TS_FLAME,
        TS_PDC_SanitEnabled_Rd,
        TS_PDC_SanitReqTemp_Rd,
        TS_PUMP,
        TS_STATE_VMC_BL,
        TS_WATER_PRESSURE,
        T_ROOM,
        T_SET,
        UIPresent,
        UI_ROOM_TEMP_COMFORT_PINK,
        UI_ROOM_TEMP_COMFORT_YELLOW,
        UI_ROOM_TEMP_REDUCED_CELESTE,
        UI_ROOM_TEMP_REDUCED_GREEN,
        V40_VALUE,
        VaporCompressionCycles,
        VirtChTimeProgComfortTemp,
        VirtChTimeProgEconomyTemp,
        VirtComfortTemp,
        VirtReducedTemp,
        VirtTempOffsetCool,
        VirtTempOffsetHeat,
        VirtTempSetpointCool,
        VirtTempSetpointHeat,
        VirtualComfortTemp,
        VirtualConfig,
        VirtualHeatingCurve,
        VirtualHeatingOffset,
        VirtualKNX_Zone_Knob_Left,
        VirtualKNX_Zone_Knob_Right,
        VirtualReducedTemp,
        VirtualTempOffset,
        VirtZoneValue2,
        VirtZoneValue5,
        VmcBoostMode,
        VmcCovDiluition,
        VmcCovSetpoint,
        VmcHumidityOffset,
        VmcHumiditySetpoint,
        VmcImmediateBoost,
        VmcState,
        WaterTemp,
        Weather,
        WFeZoneNamesIdx,
        WhOnOff,
        ZC_DesiredRuleCritTempC,
        ZC_DesiredRuleCritTempCOffs,
        ZC_DesiredRuleCritTempH,
        ZC_DesiredRuleCritTempHOffs,
        ZoneAntiFreezeTemp,
        ZoneComfortCoolingTemp,
        ZoneComfortTemp,
        ZoneDeroga,
        ZoneDesiredTemp,
        ZoneEconomyCoolingTemp,
        ZoneEconomyTemp,
        ZoneFireplace,
        ZoneHeatRequest,
        ZoneList,
        ZoneMeasuredTemp,
        ZoneMode,
        ZoneName,
        ZoneReducedData,
        ZONES_MODE,
        ZONE_HEATING_PILOT_ON,
        ZONE_HEATING_PRE_HEATING_ENABLED,
        ZONE_MODE,
        ZOP_DHW_BOILER,
        ZOP_FAN,
        ZOP_RCOOLING_PUMP,
        ZOP_RHEATING_PUMP,
        // The same items under the names the plant and zone data are stored by (the cloud's names),
        // so that both names parse to, and are stored as, one item; names that differ only in case
        // are one item too, as names are parsed ignoring case.
        DhwComfortTemperature = DhwTemp,
        DHWTemp = DhwTemp,
        DhwTimeProgComfortTemperature = DhwTimeProgComfortTemp,
        DhwTimeProgEconomyTemperature = DhwTimeProgEconomyTemp,
        SLPOperMode = SlpOperMode,
        DHWMode = DhwMode,
        /// <summary>
        /// DhwTemp carries four extra names here and below: DhwComfortTemperature, DHWTemp,
        /// DHWComfortTemperature and eDhwTempManual. All five are one value, so code should compare
        /// values and never ToString text, which .NET may give as any of them.
        /// </summary>
        DHWComfortTemperature = DhwTemp,
        DHWTimeProgComfortTemperature = DhwTimeProgComfortTemp,
        DHWTimeProgEconomyTemperature = DhwTimeProgEconomyTemp,
        DHWStorageTemperature = DhwStorageTemperature,
        OutsideTemperature = OutsideTemp,
        HolidayStatus = Holiday,
        WeatherPrediction = Weather,
        HeatRequest = ZoneHeatRequest,
        ComfortTemp = ZoneComfortTemp,
        EconomyTemp = ZoneEconomyTemp,
        DesiredRoomTemp = ZoneDesiredTemp,
        RoomTemp = ZoneMeasuredTemp,
        PilotOn = IsZonePilotOn,
        Deroga = ZoneDeroga,
        Fireplace = ZoneFireplace,
        // The DHW settings screen's names for the same items.
        eDhwBoost = IsDhwBoost,
        eDhwMode = DhwMode,
        eDhwTempComfort = DhwTimeProgComfortTemp,
        eDhwTempManual = DhwTemp,
        eDhwTempReduced = DhwTimeProgEconomyTemp,
        eStorageTemp = DhwStorageTemperature,
        eTankChargeModeRequestDev = HybridTankChargeMode,
        /// <summary>
        /// The explicit block starts at 400, above the implicit run's last value of 371, and runs
        /// without gaps to ZONE_TEMP_REQUEST at 468.
        /// </summary>
        APPLICATION_STATUS = 400,
        BOILER_VERSION = 401,
        CH_MEASURED_GAS_VALVE = 402,
        CH_MEAS_FLOW_TEMP = 403,
        CH_RECOVERY_FUNCTION_STATUS = 404,
        CH_RETURN_SET = 405,
        CH_RETURN_TEMP = 406,
        CH_SET_TEMP = 407,
        CH_TIME_PROGRAM_MODE = 408,
        CH_WATER_PRESSURE = 409,
        CURRENT_WIFI_MODE = 410,
        DHW_ECO_CONFORT_FUNCTION = 411,
        DHW_ECO_MAX_PRODUCTION_SET = 412,
        DHW_ECO_RECOVERY_FUNCTION = 413,
        DHW_FLOW = 414,
        DHW_MEASURED_GAS_VALVE = 415,
        DHW_MEAS_FLOW_TEMP = 416,
        DHW_SET_TEMP = 417,
        DHW_TIME_PROGRAM_MODE = 418,
        DHW_TIME_PROGRAM_STATE = 419,
        DWH_COMFORT_FUNCTION = 420,
        ENABLE_CH_VS_OTH = 421,
        HEAT_COOL_MODE = 422,
        HP_CASCADE_CONFIG = 423,
        HP_SILENT_MODE_1 = 424,
        HP_SILENT_MODE_2 = 425,
        HP_SILENT_MODE_3 = 426,
        HYBRID_HM_OVERRIDE = 427,
        HYBRID_OPERATIVE_MODE = 428,
        HYBRID_OPERATIVE_MODE_PS = 429,
        HYBRID_PS_OVERRIDE = 430,
        OPERATIVE_MODE_CH = 431,
        PLUS_ENABLE = 432,
        POD_PUT_ON_PROT_TIME = 433,
        POD_PUT_SELECT_EMERGENCY_TEMP = 434,
        POD_PUT_SET_DELTA_TEMP = 435,
        POD_PUT_T3_LIMIT = 436,
        POD_SELECT_ANTIPENDULUM_DELTA_TEMP = 437,
        POD_SELECT_ANTIPENDULUM_PROT_TIME = 438,
        POD_SELECT_DEFROSTING_START = 439,
        POD_SELECT_DEFROSTING_STOP = 440,
        POD_SELECT_DESIRED_OPERATIVE_MODE = 441,
        POD_SELECT_EXCH_ADAPT_MIN_TIME = 442,
        POD_SELECT_MAX_DEFR_TIME = 443,
        POD_SELECT_SLP_OPERATIVE_MODE = 444,
        RAS_ZONE_1_CHRONO_TEMP = 445,
        RAS_ZONE_1_COMFORT_TEMP = 446,
        RAS_ZONE_1_MAN_TEMP = 447,
        RAS_ZONE_1_MODE = 448,
        RAS_ZONE_1_NIGHT_TEMP = 449,
        RAS_ZONE_2_CHRONO_TEMP = 450,
        RAS_ZONE_2_COMFORT_TEMP = 451,
        RAS_ZONE_2_MAN_TEMP = 452,
        RAS_ZONE_2_MODE = 453,
        RAS_ZONE_2_NIGHT_TEMP = 454,
        START_DEFROSTING = 455,
        SUMMERWINTER_SELECTION = 456,
        THERMOREGMODE_COOL = 457,
        THERMOREGMODE_HEAT = 458,
        THERMOREG_ZONE_MODE = 459,
        WATER_PRESSURE_EU = 460,
        ZONE_1_TEMP_MA_SET = 461,
        ZONE_2_TEMP_MA_SET = 462,
        ZONE_BAL_MODE_CH_ZN_1 = 463,
        ZONE_BAL_MODE_CH_ZN_2 = 464,
        ZONE_BAL_MODE_CH_ZN_3 = 465,
        ZONE_ENABLE_CHZONE_2 = 466,
        ZONE_ENABLE_CHZONE_3 = 467,
        ZONE_TEMP_REQUEST = 468,
    }

    [StoreAsText]
    public enum eDataItemKind
    {
        /// <summary>
        /// Numeric, Enum and Boolean are 1 to 3, so a zero kind matches none of them; COMFORT
        /// through SENTRY continue at 4 to 7.
        /// </summary>
        Numeric = 1,
        Enum,
        Boolean,
        COMFORT = 4,
        ECO = 5,
        NONE = 6,
        SENTRY = 7,
    }

    public enum eDataItemSemantic : byte
    {
        /// <summary>
        /// The enum is backed by byte, so every value must stay within 0 to 255. The members use 1
        /// to 9, and zero matches none of them.
        /// </summary>
        Setpoint = 1,
        SlowChangingMeasure,
        SecondaryMeasure,
        Setting,
        DURATION = 5,
        NORMAL = 6,
        OTHER = 7,
        PARTY_TIME = 8,
        TIME_STAMP = 9,
    }

    [StoreAsText]
    public enum eDhwMode
    {
        /// <summary>
        /// Disabled is 0, so an uninitialized mode reads as Disabled. TimeBased to Green are 1 to
        /// 5, and the upper-case modes continue at 6 to 12.
        /// </summary>
        Disabled = 0,
        TimeBased,
        AlwaysActive,
        HcHp,
        HcHp40,
        Green,
        AUTO = 6,
        BOOST = 7,
        COMFORT = 8,
        ECO = 9,
        HYBRID = 10,
        INVALID = 11,
        SENTRY = 12,
    }

    [StoreAsText]
    public enum eEnergyAccountPeriod
    {
        // Note that items correspond to a 1-based index.

        LastMonth = 1,
        /// <summary>
        /// With LastMonth at 1, LastButOneMonth is 2, LastButThreeMonth is 4 and CurrentMonth is 5,
        /// so the current month comes after the months going back.
        /// </summary>
        LastButOneMonth,
        LastButTwoMonth,
        LastButThreeMonth,
        CurrentMonth,
        /// <summary>
        /// The explicit periods resume at 6, right after CurrentMonth. NONE is 9 rather than 0, so
        /// default(eEnergyAccountPeriod) matches no member.
        /// </summary>
        LAST_13_MONTHLY_PERIODS = 6,
        LAST_3_YEARS = 7,
        LAST_YEAR = 8,
        NONE = 9,
        TOTAL = 10,
    }

    /// <summary>
    /// The enum is backed by byte, and because Undefined is 0, a default or zero-filled kind reads
    /// as Undefined.
    /// </summary>
    public enum eEnergyKind : byte
    {
        // Note that this one must be 0.
        Undefined = 0,

        /// <summary>
        /// Gas to VmcElectricity are 1 to 4, so CH continues at 5 with no gap.
        /// </summary>
        Gas,
        Electricity,
        Solar,
        VmcElectricity,
        CH = 5,
        CH2 = 6,
        CR = 7,
        CR2 = 8,
        DHW = 9,
        DHW2 = 10,
    }

    [StoreAsText]
    public enum eEnergyUsage
    {
        // There is no 0.
        Ch = 1,
        /// <summary>
        /// Counting on from Ch at 1, the implicit run ends with DhwHpResAggr at 25, which is why
        /// CH10 is 26. Any insertion in the run would collide with CH10.
        /// </summary>
        Dhw,
        Cooling,
        ChHeatingPumpElec,
        ChResistorElec,
        ChBoilerGas,
        DhwHeatingPumpElec,
        DhwResistorElec,
        DhwBoilerGas,
        ProdSolar,
        ProdChBoiler,
        ProdChHeatingPump,
        ProdDhwBoiler,
        ProdDhwHeatingPump,
        ProdCoolHeatingPump,
        ProdChResitor,
        ProdDhwResistor,
        ChVmcElec,
        CoolVmcElec,
        ChBoilerElec,
        DhwBoilerElec,
        ChHpGas,
        DhwHpGas,
        ChHpResAggr,
        DhwHpResAggr,
        /// <summary>
        /// The numbered CH and CR usages are listed in text order, so CH10 to CH18 (26 to 34) come
        /// before CH2 to CH9 (35 to 42). The numbers follow the listing, not the suffix.
        /// </summary>
        CH10 = 26,
        CH11 = 27,
        CH12 = 28,
        CH13 = 29,
        CH14 = 30,
        CH15 = 31,
        CH16 = 32,
        CH17 = 33,
        CH18 = 34,
        CH2 = 35,
        CH3 = 36,
        CH4 = 37,
        CH5 = 38,
        CH6 = 39,
        CH7 = 40,
        CH8 = 41,
        CH9 = 42,
        CR = 43,
        CR2 = 44,
        CR3 = 45,
        CR4 = 46,
        NONE = 47,
        STD_BY = 48,
        TOTAL = 49,
    }

    [StoreAsText]
    public enum eGasType
    {
        /// <summary>
        /// NaturalGas is 0, so a gas type that was never set reads as natural gas rather than as
        /// Invalid (6) or Undefined (14).
        /// </summary>
        NaturalGas = 0,
        Gpl = 1,
        AirPropaned = 2,
        Gpo = 3,
        Propane = 4,
        BUTANE_PROPANE_MIX = 5,
        Invalid = 6,
        LNG_13_4_MJ_SM3 = 7,
        LNG_15_0_MJ_SM3 = 8,
        Liquid = 9,
        NATURAL_GAS_I = 10,
        NATURAL_GAS_II = 11,
        Natural = 12,
        Oil = 13,
        Undefined = 14,
    }

    [StoreAsText]
    public enum eGeofenceEvent : byte
    {
        /// <summary>
        /// The enum is backed by byte and stored as text. The first seven events count 1 to 7 from
        /// LegalAgree, so Dwell is 7 and AWAY follows at 8.
        /// </summary>
        LegalAgree = 1,
        LegalDisagree,
        Agree,
        Disagree,
        In,
        Out,
        Dwell,
        AWAY = 8,
        Accepted = 9,
        AppPermissionAccepted = 10,
        AppPermissionRefused = 11,
        DEVICE_COMMUNITY_ENTER = 12,
        DEVICE_COMMUNITY_EXIT = 13,
        DEVICE_COMMUNITY_TOGETHER = 14,
        /// <summary>
        /// In (5) and Enter (15), and Out (6) and Exit (16), are separate values, so a check for
        /// one pair does not catch the other.
        /// </summary>
        Enter = 15,
        Exit = 16,
        LIKELY_AWAY = 17,
        LIKELY_HOME = 18,
        NONE = 19,
        Refused = 20,
        SET_MANUAL = 21,
    }

    [StoreAsText]
    public enum eGwLinkType
    {
        /// <summary>
        /// WiFi, Gprs and Ethernet are 1 to 3, so a zero link type matches none of them; DNS_MQTT
        /// continues at 4.
        /// </summary>
        WiFi = 1,
        Gprs,
        Ethernet,
        DNS_MQTT = 4,
        LAN_TCP = 5,
        NONE = 6,
        URL_WEBSOCKET = 7,
    }

    [StoreAsText]
    public enum eGwPlatform
    {
        /// <summary>
        /// Osgi, Embedded and Rem3 are 1 to 3, and UNKNOWN is 4, not 0, so default(eGwPlatform) is
        /// not UNKNOWN.
        /// </summary>
        Osgi = 1,
        Embedded,
        Rem3,
        UNKNOWN = 4,
        V1_ESP8266 = 5,
        V1_NET_MF = 6,
        WinLAN = 7,
    }

    [StoreAsText]
    public enum eGwSystemType
    {
        /// <summary>
        /// Galileo1 to Bsb are 1 to 5 and UNKNOWN is 7, so a zero system type is neither a known
        /// system nor UNKNOWN.
        /// </summary>
        Galileo1 = 1,
        Galileo2,
        Galevo,
        Velis,
        Bsb,
        HYBRID = 6,
        UNKNOWN = 7,
        WATER_HEATER = 8,
        /// <summary>
        /// These three are separate values, 9 to 11, not aliases of one another.
        /// </summary>
        WInLAN = 9,
        WInLAN_HTP = 10,
        WInLAN_NOT_HTP = 11,
    }

    public enum eHeatingType : byte
    {
        /// <summary>
        /// The enum is backed by byte and starts at 1, so zero is no type. Cooling (4) and Heating
        /// (5) sit beside the equipment kinds, and Unknown is 6.
        /// </summary>
        Boiler = 1,
        HeatingPump,
        Hybrid,
        Cooling = 4,
        Heating = 5,
        Unknown = 6,
    }

    /// <summary>
    /// Heating zones, numbered from 1 as the zones are.
    /// </summary>
    public enum eHeatZone
    {
        /// <summary>
        /// Only zone 1 is declared. Zone 0, which the repositories use for plant-wide rows, has no
        /// member here, so casting 0 gives an unnamed value.
        /// </summary>
        Zone1 = 1
    }

    [StoreAsText]
    public enum eHpCascadeConfig
    {
        /// <summary>
        /// OnlyCh is 0, so an unset configuration reads as OnlyCh. The seven time-program and
        /// boiler variants count 1 to 7, the station values continue at 8, and INVALID and
        /// NOT_ACTIVE are 15 and 16.
        /// </summary>
        OnlyCh = 0,
        TimeProgSimple,
        TimeProgFull,
        TimeProgFullWithNTCTank,
        BoilerKombi,
        BoilerKombiWithProgram,
        TimeProgFullWithMultipleTypeTank,
        TimeProgFullWithKombiTank,
        ACTIVE_MST = 8,
        ACTIVE_STN1_G = 9,
        ACTIVE_STN1_W = 10,
        ACTIVE_STN2_G = 11,
        ACTIVE_STN2_W = 12,
        ACTIVE_STN3_W = 13,
        ACTIVE_STN_W = 14,
        INVALID = 15,
        NOT_ACTIVE = 16,
    }

    [StoreAsText]
    public enum eHpSystemHydraulicScheme : byte
    {
        /// <summary>
        /// The enum is backed by byte, with None at 0 and Plus to Light at 1 to 5. Tubes2 to Tubes4
        /// are 6 to 8 here but 3 to 5 in eHybridSystemHydraulicScheme, so casting Tubes2 (6) across
        /// by number yields that enum's Unknown (6).
        /// </summary>
        None = 0,
        Plus,
        Compact,
        Flex,
        WaterHeater,
        Light,
        Tubes2 = 6,
        Tubes3 = 7,
        Tubes4 = 8,
        Tubes_UF_T1 = 9,
        Tubes_UF_T2_UF = 10,
        Two_Tubes_UF = 11,
        Unknown = 12,
    }

    public enum eHybridMode
    {
        /// <summary>
        /// The enum is backed by int, which is what lets INVALID be -1. default(eHybridMode) is
        /// therefore Auto (0), not INVALID.
        /// </summary>
        Auto = 0,
        OnlyBoiler,
        OnlyHp,
        // The values the DTO gives them (EnumMapperLoader maps 0 to 2 as the same numbers).
        DHW_HP_CH_BOILER = 0,
        CH_HP_BOILER = 1,
        CH_NO_HP_BOILER = 2,
        /// <summary>
        /// HP_AND_BOILER, Confort and DHW_HP_CH_BOILER all share 0 with Auto, Economic and
        /// CH_HP_BOILER share 1 with OnlyBoiler, and Green and CH_NO_HP_BOILER share 2 with OnlyHp.
        /// </summary>
        HP_AND_BOILER = Auto,
        Confort = Auto,
        Economic = OnlyBoiler,
        Green = OnlyHp,
        INVALID = -1,
    }

    [StoreAsText]
    public enum eHybridSystemHydraulicScheme : byte
    {
        /// <summary>
        /// The enum is backed by byte. None is 0, Combi 1 and Tank 2, the tube layouts follow at 3
        /// to 5, and Unknown is 6.
        /// </summary>
        None = 0,
        Combi,
        Tank,
        Tubes2 = 3,
        Tubes3 = 4,
        Tubes4 = 5,
        Unknown = 6,
    }

    public enum eHybridTankChargeMode
    {
        /// <summary>
        /// The enum is backed by int. Standard, OnlyHp and Fast are 0 to 2 and INVALID is -1, so
        /// the default value is Standard.
        /// </summary>
        Standard = 0,
        OnlyHp,
        Fast,
        // The values the DTO gives them (EnumMapperLoader maps 0 to 2 as the same numbers).
        HP = 0,
        BOILER = 1,
        HP_T2_BOILER_T3 = 2,
        /// <summary>
        /// These repeat 0, 1 and 2 through the DTO names, so BestConsumption equals Standard and
        /// HP, BestPerformance equals OnlyHp and BOILER, and Comfort equals Fast.
        /// </summary>
        BestConsumption = HP,
        BestPerformance = BOILER,
        Comfort = HP_T2_BOILER_T3,
        INVALID = -1,
    }

    [StoreAsText]
    public enum eMeasurementSystem : byte
    {
        /// <summary>
        /// The enum is backed by byte. Metric is 0, so an unset system reads as metric, and INVALID
        /// is 3, just after IMPERIAL at 2.
        /// </summary>
        Metric = 0,
        UsCustomary,
        IMPERIAL = 2,
        INVALID = 3,
    }
    
    /// <summary>
    /// Enumeration of menu item settings.
    /// <seealso cref="Repos.IMenuItemInfoRepository"/>
    /// </summary>
    [StoreAsText]
    public enum eMenuItem
    {
        /// <summary>
        /// The implicit run counts 1 to 28, ending at CoolingTimeProgramSwitches, which is why
        /// BACKGROUND is 29. An item added inside the run would land on BACKGROUND's value.
        /// </summary>
        HybridSystemTankChargeMode = 1,
        HybridSystemHybridMode,
        HybridSystemQuiet,
        HpSystemBoostDhw,
        HpSystemQuiet,
        HybridSystemTankChargeModeEvo2,
        HybridSystemQuietEvo2,
        VmcBoostMode,
        VmcImmediateBoost,
        HybridAntilegionellaOnOff,
        HybridAntilegionellaFreq,
        HybridAntilegionellaTemp,
        HybridAntilegionellaOnOffEvo2,
        HybridAntilegionellaFreqEvo2,
        HpAntilegionella,
        HpAntilegionellaFreq,
        HpAntilegionellaTemp,
        DhwMode,
        DhwSetTemp,
        AntilegionellaOnOff,
        AntilegionellaTemp,
        AntilegionellaFreq,
        MaxChAdjustable,
        DhwSetTemp4Tech,
        SolInput,
        CoolSetpointTemperature,
        CoolSwitchDifferential,
        CoolingTimeProgramSwitches,
        BACKGROUND = 29,
        BACKGROUND_AWAY = 30,
        BACKGROUND_DMO = 31,
        BACKGROUND_HOT = 32,
        BACKGROUND_NORMAL = 33,
        BACKGROUND_SUMMER = 34,
        BACKGROUND_SWITCHED_OFF = 35,
        COMMON = 36,
        CUSTOM1 = 37,
        CUSTOM2 = 38,
        CUSTOM3 = 39,
        D7DAYS = 40,
        DHW = 41,
        DIRECT_ZONE = 42,
        GENERAL = 43,
        HOLIDAY = 44,
        HYBRID = 45,
        KEYS = 46,
        MAIN_SETTINGS = 47,
        MANUAL = 48,
        NOT_USED = 49,
        OFF = 50,
        SENSORS = 51,
        SUMMER = 52,
        TODAY = 53,
    }

    public enum ePilotLearningLevel
    {
        /// <summary>
        /// None is 0 and Low, Medium and Good are 1 to 3. The levels after them take 4 to 20 in
        /// listing order, so numeric comparison ranks only None to Good.
        /// </summary>
        None = 0,
        Low,
        Medium,
        Good,
        Acceptable = 4,
        Available = 5,
        BALANCED = 6,
        /// <summary>
        /// COMFORT (7) and Comfort (8) differ only in case, yet they are separate values.
        /// </summary>
        COMFORT = 7,
        Comfort = 8,
        Economy = 9,
        Fixed = 10,
        HighLearningPercentage = 11,
        INVALID = 12,
        LowLearningPercentage = 13,
        Manual = 14,
        MediumLearningPercentage = 15,
        NOT_ACTIVE = 16,
        NotAvailable = 17,
        Off = 18,
        QUICK = 19,
        ZeroLearningPercentage = 20,
    }

    [StoreAsText]
    public enum ePlantMode
    {
        /// <summary>
        /// Summer is 0, so an unset plant mode reads as Summer; Winter to Off are 1 to 5.
        /// </summary>
        Summer = 0,
        Winter,
        HeatingOnly,
        Cooling,
        CoolingOnly,
        Off,
        Automatic = 6,
        DHW = 7,
        Heating = 8,
        Holiday = 9,
        /// <summary>
        /// INVALID (10) and Invalid (11) differ only in case, yet they are separate values, so only
        /// an exact-case name tells them apart.
        /// </summary>
        INVALID = 10,
        Invalid = 11,
        Mid = 12,
        OFF_ECO_FROST = 13,
        PARTY = 14,
    }

    [StoreAsText]
    public enum eProgId
    {
        // For backward compatibility, do not change these values.

        ChZn1 = 1,
        /// <summary>
        /// From ChZn1 at 1 the zones count up, so ChZnN is N, Dhw is 7 and Extra is 8. CoolZnN is N
        /// + 8 (CoolZn1 is 9, CoolZn6 is 14), and Extra1 and Extra2 are 15 and 16, just below
        /// Buffer's explicit 17.
        /// </summary>
        ChZn2,
        ChZn3,
        ChZn4,
        ChZn5,
        ChZn6,
        Dhw,
        Extra,
        CoolZn1,
        CoolZn2,
        CoolZn3,
        CoolZn4,
        CoolZn5,
        CoolZn6,
        Extra1,
        Extra2,
        Buffer = 17,
        /// <summary>
        /// The buffer days are listed alphabetically, so BufferFri is 18 and BufferWed is 23; the
        /// numbers do not follow the order of the week.
        /// </summary>
        BufferFri = 18,
        BufferMon = 19,
        BufferSat = 20,
        BufferThu = 21,
        BufferTue = 22,
        BufferWed = 23,
        Confort = 24,
        CoolingSchedule3 = 25,
        Fri = 26,
        Mon = 27,
        NONE = 28,
        OnlyCool = 29,
        OnlyHeat = 30,
        Pool = 31,
        SLP_DHW_ANTILEG_CYC_ST = 32,
        SLP_DHW_ANTILEG_EN = 33,
        SLP_DHW_MODE = 34,
        SLP_DHW_POST_CIRC = 35,
        SLP_DHW_PRIORITY_EN = 36,
        SLP_DHW_TEMP = 37,
        SLP_ECO_TEMP = 38,
        SLP_FROST_TEMP = 39,
        SLP_HM_ST_HYS = 40,
        SLP_HM_ST_HYS_HC = 41,
        SLP_MODE = 42,
        SLP_T2_SET_UNF_START = 43,
        SLP_T2_SET_UNF_STOP = 44,
        SLP_V_FAN_SPEED = 45,
        SLP_V_IN_T = 46,
        SLP_ZONE_MODE = 47,
        Sat = 48,
        Thu = 49,
        Tue = 50,
        Wed = 51,
    }

    [StoreAsText]
    public enum eSequenceKind
    {
        // For backward compatibility, do not change these values.
        RoomTemp = short.MaxValue,

        /// <summary>
        /// RoomTemp is listed first but equals 32767, and Ch restarts explicitly at 1, so sorting
        /// by value puts RoomTemp last. The run reaches HdwRuntimeForPeak at 26, and ALL continues
        /// at 27.
        /// </summary>
        Ch = 1,
        Dhw,
        Cool,
        Solar,
        ChHeatingPumpElec,
        ChResistorElec,
        ChBoilerGas,
        DhwHeatingPumpElec,
        DhwResistorElec,
        DhwBoilerGas,
        ChVmcElec,
        CoolVmcElec,
        ChBoilerElec,
        DhwBoilerElec,
        ChHpGas,
        DhwHpGas,
        ChHpResAggr,
        DhwHpResAggr,
        Operative,
        Weekend,
        OutliersRedFirst,
        OutliersRedSecond,
        OutdoorTempAvg,
        OutdoorTempAvgForPeak,
        HdwRuntime,
        HdwRuntimeForPeak,
        ALL = 27,
        CH2 = 28,
        CH3 = 29,
        CR = 30,
        CR2 = 31,
        ControlledBy = 32,
        DHW2 = 33,
        DIRECTZONE = 34,
        ECO = 35,
        FROST = 36,
        HOLIDAY = 37,
        HOMEADDRESS = 38,
        HYBRID = 39,
        NONE = 40,
        OPERATIVE_MODE = 41,
        STD_BY = 42,
        USER_SWITCH = 43,
        ZoneEnabled = 44,
    }

    [StoreAsText]
    public enum eSequencePeriod
    {
        /// <summary>
        /// Last24Hours to Last12Months are 1 to 4. The lower-case day, last24h, month and year are
        /// 10 to 13, so Last24Hours (1) and last24h (11) are distinct values.
        /// </summary>
        Last24Hours = 1,
        Last7Days,
        Last30Days,
        Last12Months,
        TENDAYS = 5,
        THISMONTH = 6,
        THISWEEK = 7,
        THISYEAR = 8,
        TOTAL = 9,
        day = 10,
        last24h = 11,
        month = 12,
        year = 13,
    }

    public enum eSlpManualOrProgram
    {
        /// <summary>
        /// Disabled is 0, so an unset value reads as Disabled. Program is 1 and Manual is 2,
        /// followed by INVALID at 3 and NONE at 4.
        /// </summary>
        Disabled = 0,
        Program,
        Manual,
        INVALID = 3,
        NONE = 4,
    }

    [StoreAsText]
    public enum eSlpOperMode
    {
        /// <summary>
        /// Green is 0 and Comfort to HcHp are 1 to 4, so Economy at 5 follows without a gap, and an
        /// unset mode reads as Green.
        /// </summary>
        Green = 0,
        Comfort,
        Fast,
        IMemory,
        HcHp,
        Economy = 5,
        INVALID = 6,
        MANUAL_COOLING = 7,
        MANUAL_HEATING = 8,
        OTHER_MANUAL = 9,
        PROGRAM = 10,
        SERVICE = 11,
        Schedule = 12,
        Timer = 13,
    }

    public enum eTimeProgKind
    {
        /// <summary>
        /// Ch, Cool and Dhw are 1 to 3, and Unknown is 7 rather than 0, so default(eTimeProgKind)
        /// matches no member. In eSequenceKind, Dhw is 2 and Cool is 3, so the two enums cannot be
        /// cast into each other.
        /// </summary>
        Ch = 1,
        Cool,
        Dhw,
        CustomWeek = 4,
        Standard = 5,
        Summer = 6,
        Unknown = 7,
        WeekEnd = 8,
        Winter = 9,
    }
    
    [StoreAsText]
    public enum eVirtHeatRequestMode
    {
        /// <summary>
        /// Standard is 0, TimeProgExclusion 1, ForcingHeatDemand 2 and OffsetTemp 3, so DISABLED
        /// resumes at 4.
        /// </summary>
        Standard = 0,
        TimeProgExclusion,
        ForcingHeatDemand,
        /// <summary>
        /// The zone's heat request follows an offset on the flow temperature (the offset knob).
        /// </summary>
        OffsetTemp,
        DISABLED = 4,
        NONE = 5,
        islandMode = 6,
        packageCommon = 7,
    }

    public enum eVirtOperativeMode
    {
        /// <summary>
        /// Undefined is 0, so an unset mode is Undefined. FlowTemp, OffsetTemp and Temp are 1 to 3,
        /// while FlowOffsetTemperature (6), FlowTemperature (7) and TemperatureOffset (12) are
        /// separate values despite their similar names.
        /// </summary>
        Undefined = 0,
        FlowTemp,
        OffsetTemp,
        Temp,
        AUTO = 4,
        BusinessHours = 5,
        FlowOffsetTemperature = 6,
        FlowTemperature = 7,
        INVALID = 8,
        MANUAL_COOLING = 9,
        MANUAL_HEATING = 10,
        OFF = 11,
        TemperatureOffset = 12,
    }

    [StoreAsText]
    public enum eVirtThermoregModeCool
    {
        /// <summary>
        /// OnOffThermostat is 0 and the three cooling regulations take 0 to 2, with NONE at 3
        /// rather than 0.
        /// </summary>
        OnOffThermostat = 0,
        FixFlowTemp,
        OutdoorTempOnly,
        NONE = 3,
        OFF = 4,
        ON_NOT_TSET = 5,
        ON_TSET = 6,
    }

    [StoreAsText]
    public enum eVirtThermoregModeHeat
    {
        /// <summary>
        /// FixFlowTemp is 0 here but 1 in eVirtThermoregModeCool, and OutdoorTempOnly is 3 here but
        /// 2 there, so the two enums cannot be converted by number.
        /// </summary>
        FixFlowTemp = 0,
        BasicThermoreg,
        RoomTempOnly,
        OutdoorTempOnly,
        RoomAndOutdoorTemp,
        NONE = 5,
        OFF = 6,
        ON_NOT_TSET = 7,
        ON_TSET_WITH_9TEMP = 8,
        ON_TSET_WITH_CELSIUS = 9,
        ON_TSET_WITH_FAHRENHEIT = 10,
    }

    public enum eVmcState
    {
        /// <summary>
        /// Off to ExtraVentilation are 0 to 3. INVALID takes 5 and Min takes 7, leaving 4 and 6
        /// unused.
        /// </summary>
        Off = 0,
        On,
        Dehumidifier,
        ExtraVentilation,
        // The plant settings card's names: the ventilation running on its automatic levels, and at
        // its extra (highest) flow.
        Auto = On,
        INVALID = 5,
        Max = ExtraVentilation,
        /// <summary>
        /// Min is a value of its own (7), while Max is only another name for ExtraVentilation (3).
        /// </summary>
        Min = 7,
        OFF_READY = 8,
        ON_AUTO_1 = 9,
        ON_AUTO_2 = 10,
        ON_QUICK = 11,
    }

    [StoreAsText]
    public enum eWeather : byte
    {
        /// <summary>
        /// The enum is backed by byte. The day conditions are 0 to 8, and each night variant is its
        /// day value plus 128, so Rainy (4) becomes RainyByNight (132) and WindyByNight is 136.
        /// </summary>
        Unavailable = 0,
        Clear,
        Variable,
        Cloudy,
        Rainy,
        Rainstorm,
        Snow,
        Fog,
        Windy,

        UnavailableByNight = 128,
        ClearByNight,
        VariableByNight,
        CloudyByNight,
        RainyByNight,
        RainstormByNight,
        SnowByNight,
        FogByNight,
        WindyByNight,
        /// <summary>
        /// The later conditions continue at 137 to 170, all within a byte. They also have the 128
        /// bit set, so for them that bit does not mean night.
        /// </summary>
        AlternatingCloudsAndSun = 137,
        Clean = 138,
        FAIR = 139,
        FOGGY = 140,
        INVALID = 141,
        MostlyClear = 142,
        MostlyCloudRain = 143,
        MostlyCloudy = 144,
        MostlySunnyClouds = 145,
        MostlySunnyCloudy = 146,
        Overcast = 147,
        PartCloudNight = 148,
        PartCloudy = 149,
        PartlyCloudy = 150,
        PartlySunny = 151,
        PartlySunnyCloudy = 152,
        Rain = 153,
        SANDSTORM = 154,
        SNOWY = 155,
        SUNNY = 156,
        Sun = 157,
        THUNDERSTORM = 158,
        ThickClouds = 159,
        Undercast = 160,
        WINDSTORM = 161,
        WINTER_CLOUDY = 162,
        WINTER_FAIR = 163,
        WINTER_FOGGY = 164,
        WINTER_RAINSTORM = 165,
        WINTER_SANDSTORM = 166,
        WINTER_SNOWY = 167,
        WINTER_SUNNY = 168,
        WINTER_THUNDERSTORM = 169,
        WINTER_WINDSTORM = 170,
    }

    [StoreAsText]
    public enum eWeatherProvider : byte
    {
        /// <summary>
        /// The enum is backed by byte, and None is 0, so an unset provider reads as None.
        /// </summary>
        None = 0,
        OpenWeatherMap,
        WeatherUnderground,
        ACCUWEATHER = 3,
        Aside = 4,
        BeSide = 5,
        JOFRIEL = 6,
        /// <summary>
        /// This member and the next differ only in case but hold the separate values 7 and 8.
        /// </summary>
        SYVONO = 7,
        Syvono = 8,
    }

    [StoreAsText]
    public enum eZoneEnergySource
    {
        /// <summary>
        /// Standard is 0, so an unset source reads as Standard. VmcOnly and VmcAndBoost are 1 and
        /// 2, and Boiler resumes at 3.
        /// </summary>
        Standard = 0,
        VmcOnly,
        VmcAndBoost,
        Boiler = 3,
        Both = 4,
        HeatPump = 5,
        Unknown = 6,
    }

    [StoreAsText]
    public enum eZoneMode
    {
        /// <summary>
        /// Off is 0 and ManualNight, Manual and TimeProg are 1 to 3. The later modes are separate
        /// values, so TimeProg (3) and Program (11), or ManualNight (1) and NIGHT (10), are not
        /// interchangeable.
        /// </summary>
        Off = 0,
        ManualNight,
        Manual,
        TimeProg,
        Antifreeze = 4,
        Automatic = 5,
        CHRONO = 6,
        COMFORT = 7,
        Holiday = 8,
        Invalid = 9,
        NIGHT = 10,
        Program = 11,
    }

    /// <summary>
    /// The brand the app is built for; the first members follow eBrandDTO.
    /// </summary>
    public enum eBrand
    {
        /// <summary>
        /// NONE is 0, so an unset brand is NONE, and the DTO-ordered members run 1 to 9.
        /// </summary>
        NONE = 0,
        MIVIREL,
        SYVONO,
        RENTAVIA,
        VELVORO,
        MELDAREX,
        STAR,
        Nice,
        Talnodor,
        OSA4,
        // The other brand builds the code tells apart; Syvono, Rentavia and Velvoro are the same
        // brands as SYVONO, RENTAVIA and VELVORO.
        Syvono = SYVONO,
        Rentavia = RENTAVIA,
        Velvoro = VELVORO,
        /// <summary>
        /// This member is fixed at one past the member before the aliases, 10, and the rest count
        /// on to 33. A member inserted after the ninth would also take 10 unless this expression
        /// moves with it.
        /// </summary>
        Raldetra = OSA4 + 1,
        Galrira,
        Cyleren,
        Galevo,
        Cooling1,
        Cooling2,
        Blow,
        Dravilio,
        Zentalio,
        Alnolor,
        Bsb,
        EcodesignDhw,
        EcodesignHp,
        IductPortal,
        KariEvrimex,
        LorvefenCalor,
        Melsavik,
        Norrorio,
        ObvalioAzureSyvono,
        Pelvonix,
        Seltafen,
        SyvonoOringhiWaterFilters,
        DIRECT,
        FENSAVIA
    }

    /// <summary>
    /// How the app asks the user for a review: not at all, through the store's own dialog, or
    /// through the app's soft gating first.
    /// </summary>
    public enum eAppRatingType
    {
        /// <summary>
        /// None is 0, so an unset type asks for no review. NativeReview and SoftGatingReview are 1
        /// and 2, and the upper-case members continue at 3 to 5.
        /// </summary>
        None = 0,
        NativeReview,
        SoftGatingReview,
        ANALYTICS_ID = 3,
        APP_RATING = 4,
        APP_RATING_EU = 5,
    }

    /// <summary>
    /// The boiler's firmware generation, with the numbers of eBoilerVersionDTO.
    /// </summary>
    public enum eBoilerVersion
    {
        /// <summary>
        /// INVALID is -1, so default(eBoilerVersion) is V1 (0), not INVALID; V1 to V3 run from 0 to
        /// 5 without gaps.
        /// </summary>
        INVALID = -1,
        V1 = 0,
        V2 = 1,
        V2S = 2,
        V2S_MINUS = 3,
        V2S_NR = 4,
        V3 = 5,
    }
    #endregion GeneralPurpose
}
