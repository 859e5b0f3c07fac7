using System;
using SQLite;

namespace BrineNex.Mobile.Entities
{
    #region GeneralPurpose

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
        DhwSetTemp4Tech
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
        ForcingHeatDemand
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
    #endregion GeneralPurpose
}
