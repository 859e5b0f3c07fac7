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
    }

    /// <summary>
    /// BSB hot water operating mode, in the gateway's numbering (0 off, 1 on, 2 eco).
    /// </summary>
    public enum eBsbDhwMode
    {
        Off = 0,
        On,
        Eco
    }

    /// <summary>
    /// BSB zone operating mode, in the gateway's numbering 0 to 3 (mapped one to one to the cloud
    /// code). Auto is the time program mode; a zone on holiday stays in it (VacationMode), the
    /// holiday being looked up by the predictor.
    /// </summary>
    public enum eBsbZoneMode
    {
        Off = 0,
        Program,
        Reduced,
        Comfort,
        Auto = Program,
        VacationMode = Program
    }

    public enum eBufferControlMode
    {
        Off = 0,
        Timed,
        Comfort,
        HybridConfort
    }

    /// <summary>
    /// Explicit numeric ids, the same as the Wi-Fi configuration's country list; keep existing
    /// values unchanged and append new countries at the end.
    /// </summary>
    public enum eCountry : int
    {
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
    }

    /// <summary>
    /// Stored as the member name, so renaming a member breaks rows already saved, while reordering
    /// members does not.
    /// </summary>
    [StoreAsText]
    public enum eCurrency
    {
        /// <summary>
        /// Numbering starts at 1, so a default zero value matches no currency.
        /// </summary>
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
    }

    /// <summary>
    /// Data items are exchanged and stored by name (parsed from the cloud's string id), so the
    /// numbers carry no meaning; numbering starts at 1, so a default zero value matches no item.
    /// </summary>
    [StoreAsText]
    public enum eDataItemId
    {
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
        eDhwBoost,
        eDhwMode,
        eDhwTempComfort,
        eDhwTempManual,
        eDhwTempReduced,
        ElectricalEnergyUsageTotalSummer,
        ElectricalEnergyUsageTotalWinter,
        ELEC_COST,
        EnthalpyZoneMode,
        ErrCnt,
        ErrList,
        Error,
        eStorageTemp,
        eTankChargeModeRequestDev,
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
    }

    /// <summary>
    /// Stored as text, so member names must stay stable once rows exist.
    /// </summary>
    [StoreAsText]
    public enum eDataItemKind
    {
        Numeric = 1,
        Enum,
        Boolean
    }

    /// <summary>
    /// Not marked to be stored as text, so if persisted its numeric values must stay stable.
    /// </summary>
    public enum eDataItemSemantic : byte
    {
        Setpoint = 1,
        SlowChangingMeasure,
        SecondaryMeasure,
        Setting
    }

    /// <summary>
    /// Zero means disabled, so an uninitialised value reads as a disabled mode rather than an
    /// invalid one.
    /// </summary>
    [StoreAsText]
    public enum eDhwMode
    {
        Disabled = 0,
        TimeBased,
        AlwaysActive,
        HcHp,
        HcHp40,
        Green
    }

    [StoreAsText]
    public enum eEnergyAccountPeriod
    {
        // Note that items correspond to a 1-based index.

        LastMonth = 1,
        /// <summary>
        /// Values follow on from 1, so LastButThreeMonth is 4 and CurrentMonth is 5, after the past
        /// months.
        /// </summary>
        LastButOneMonth,
        LastButTwoMonth,
        LastButThreeMonth,
        CurrentMonth
    }

    public enum eEnergyKind : byte
    {
        // Note that this one must be 0.
        Undefined = 0,

        /// <summary>
        /// Values follow on from the zero Undefined, so Gas is 1 and VmcElectricity is 4.
        /// </summary>
        Gas,
        Electricity,
        Solar,
        VmcElectricity
    }

    [StoreAsText]
    public enum eEnergyUsage
    {
        // There is no 0.
        Ch = 1,
        /// <summary>
        /// Values must stay in step with the matching members of eSequenceKind, for example Dhw is
        /// 2 in both, while ProdSolar at 10 has no such counterpart.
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
    }

    [StoreAsText]
    public enum eGasType
    {
        /// <summary>
        /// Values are explicit, so they keep their numbers even if members are reordered.
        /// </summary>
        NaturalGas = 0,
        Gpl = 1,
        AirPropaned = 2,
        Gpo = 3,
        Propane = 4
    }

    /// <summary>
    /// The byte base limits values to 0 to 255, and the text storage makes member names the stored
    /// form.
    /// </summary>
    [StoreAsText]
    public enum eGeofenceEvent : byte
    {
        LegalAgree = 1,
        LegalDisagree,
        Agree,
        Disagree,
        In,
        Out,
        Dwell
    }

    [StoreAsText]
    public enum eGwLinkType
    {
        WiFi = 1,
        Gprs,
        Ethernet
    }

    [StoreAsText]
    public enum eGwPlatform
    {
        Osgi = 1,
        Embedded,
        Rem3
    }

    [StoreAsText]
    public enum eGwSystemType
    {
        Galileo1 = 1,
        Galileo2,
        Galevo,
        Velis,
        Bsb
    }

    /// <summary>
    /// Not stored as text and has no zero member, so a default value matches no heating type.
    /// </summary>
    public enum eHeatingType : byte
    {
        Boiler = 1,
        HeatingPump,
        Hybrid
    }

    /// <summary>
    /// Heating zones, numbered from 1 as the zones are.
    /// </summary>
    public enum eHeatZone
    {
        Zone1 = 1
    }

    [StoreAsText]
    public enum eHpCascadeConfig
    {
        /// <summary>
        /// Zero is OnlyCh, so an unset value reads as the plainest configuration.
        /// </summary>
        OnlyCh = 0,
        TimeProgSimple,
        TimeProgFull,
        TimeProgFullWithNTCTank,
        BoilerKombi,
        BoilerKombiWithProgram,
        TimeProgFullWithMultipleTypeTank,
        TimeProgFullWithKombiTank
    }

    [StoreAsText]
    public enum eHpSystemHydraulicScheme : byte
    {
        None = 0,
        Plus,
        Compact,
        Flex,
        WaterHeater,
        Light
    }

    /// <summary>
    /// Not stored as text, so any persisted numbers must stay stable.
    /// </summary>
    public enum eHybridMode
    {
        Auto = 0,
        OnlyBoiler,
        OnlyHp
    }

    [StoreAsText]
    public enum eHybridSystemHydraulicScheme : byte
    {
        None = 0,
        Combi,
        Tank
    }

    public enum eHybridTankChargeMode
    {
        Standard = 0,
        OnlyHp,
        Fast
    }

    /// <summary>
    /// Zero is Metric, so an unset value reads as metric.
    /// </summary>
    [StoreAsText]
    public enum eMeasurementSystem : byte
    {
        Metric = 0,
        UsCustomary
    }
    
    /// <summary>
    /// Enumeration of menu item settings.
    /// <seealso cref="Repos.IMenuItemInfoRepository"/>
    /// </summary>
    [StoreAsText]
    public enum eMenuItem
    {
        /// <summary>
        /// Stored as text, so renaming a member loses the rows saved for that item.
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
        CoolingTimeProgramSwitches
    }

    public enum ePilotLearningLevel
    {
        None = 0,
        Low,
        Medium,
        Good
    }

    [StoreAsText]
    public enum ePlantMode
    {
        Summer = 0,
        Winter,
        HeatingOnly,
        Cooling,
        CoolingOnly,
        Off
    }

    [StoreAsText]
    public enum eProgId
    {
        // For backward compatibility, do not change these values.

        ChZn1 = 1,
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
        Extra2
    }

    [StoreAsText]
    public enum eSequenceKind
    {
        // For backward compatibility, do not change these values.
        RoomTemp = short.MaxValue,

        /// <summary>
        /// From Ch at 1 onward, these values follow the order of eEnergyUsage, while Solar at 4
        /// differs from Cooling-related usages.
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
    }

    [StoreAsText]
    public enum eSequencePeriod
    {
        Last24Hours = 1,
        Last7Days,
        Last30Days,
        Last12Months
    }

    public enum eSlpManualOrProgram
    {
        Disabled = 0,
        Program,
        Manual
    }

    /// <summary>
    /// Zero is Green, so an unset value reads as that mode.
    /// </summary>
    [StoreAsText]
    public enum eSlpOperMode
    {
        Green = 0,
        Comfort,
        Fast,
        IMemory,
        HcHp
    }

    /// <summary>
    /// Not stored as text and starts at 1, so zero matches no kind.
    /// </summary>
    public enum eTimeProgKind
    {
        Ch = 1,
        Cool,
        Dhw
    }
    
    [StoreAsText]
    public enum eVirtHeatRequestMode
    {
        Standard = 0,
        TimeProgExclusion,
        ForcingHeatDemand,
        /// <summary>
        /// The zone's heat request follows an offset on the flow temperature (the offset knob).
        /// </summary>
        OffsetTemp
    }

    public enum eVirtOperativeMode
    {
        Undefined = 0,
        FlowTemp,
        OffsetTemp,
        Temp
    }

    [StoreAsText]
    public enum eVirtThermoregModeCool
    {
        OnOffThermostat = 0,
        FixFlowTemp,
        OutdoorTempOnly
    }

    [StoreAsText]
    public enum eVirtThermoregModeHeat
    {
        FixFlowTemp = 0,
        BasicThermoreg,
        RoomTempOnly,
        OutdoorTempOnly,
        RoomAndOutdoorTemp
    }

    public enum eVmcState
    {
        Off = 0,
        On,
        Dehumidifier,
        ExtraVentilation
    }

    [StoreAsText]
    public enum eWeather : byte
    {
        /// <summary>
        /// Day conditions run from 0 to 8, and the night form is the day value plus 128, for
        /// example Clear 1 becomes ClearByNight 129.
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

        /// <summary>
        /// Bit 7 marks night, so the values must stay at or below 255 to fit the byte base.
        /// </summary>
        UnavailableByNight = 128,
        ClearByNight,
        VariableByNight,
        CloudyByNight,
        RainyByNight,
        RainstormByNight,
        SnowByNight,
        FogByNight,
        WindyByNight
    }

    [StoreAsText]
    public enum eWeatherProvider : byte
    {
        None = 0,
        OpenWeatherMap,
        WeatherUnderground
    }

    [StoreAsText]
    public enum eZoneEnergySource
    {
        Standard = 0,
        VmcOnly,
        VmcAndBoost
    }

    /// <summary>
    /// Zero is Off, so an unset zone reads as off.
    /// </summary>
    [StoreAsText]
    public enum eZoneMode
    {
        Off = 0,
        ManualNight,
        Manual,
        TimeProg
    }

    /// <summary>
    /// The brand the app is built for; the first members follow eBrandDTO.
    /// </summary>
    public enum eBrand
    {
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
        None = 0,
        NativeReview,
        SoftGatingReview
    }
    #endregion GeneralPurpose
}
