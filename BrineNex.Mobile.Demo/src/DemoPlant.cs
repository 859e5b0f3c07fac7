/*
 * Builds fixed, in-memory descriptions of sample heating plants for demo mode. Each static factory
 * creates a DemoPlant, fills a chosen set of its auto-properties and returns it, so every call
 * gives a separate instance that the caller may change. Properties a factory does not set keep
 * their type defaults: false, null, zero or the enum's default value. The Is* helpers identify a
 * demo plant by comparing an id string with the GatewayId of a freshly built instance, which keeps
 * each match tied to the factory's literal.
 */
namespace BrineNex.Mobile.Demo
{
    using BrineNex.Mobile.Core;
    using BrineNex.Mobile.Entities;
    using System.Linq;
    using UtilsLite;

    public class DemoPlant : IDemoPlant
    {
        #region Public Properties

        public string GatewayId
        {
            get;
            set;
        }

        public string GatewaySerial
        {
            get;
            set;
        }

        public eGwSystemType GwSystemType
        {
            get;
            set;
        }

        public bool DhwDisabled
        {
            get;
            set;
        }

        public OptionVariable<ePlantMode> PlantMode
        {
            get;
            set;
        }

        /// <summary>
        /// Each factory assigns an array literal, with three zones in most plants and two in Buffer
        /// and HpCascade.
        /// </summary>
        public System.Collections.Generic.IEnumerable<int> ZoneNumbers
        {
            get;
            set;
        }

        public bool IsHyBrid
        {
            get;
            set;
        }

        public bool IsHp
        {
            get;
            set;
        }

        public bool HasSolar
        {
            get;
            set;
        }

        public Location Location
        {
            get;
            set;
        }

        public bool HasVmc
        {
            get;
            set;
        }

        public bool IsVmcR2
        {
            get;
            set;
        }

        public eCurrency Currency
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable so that a plant can have no gas price: only Evo sets a value (0.28), Buffer and
        /// HpCascade set null explicitly, and the other factories leave it null.
        /// </summary>
        public double? GasCost
        {
            get;
            set;
        }

        public double? ElectricityCost
        {
            get;
            set;
        }

        public bool HasBoiler
        {
            get;
            set;
        }

        public bool TimeProgIsTempRangeMode
        {
            get;
            set;
        }

        public bool HasSlp
        {
            get;
            set;
        }

        public bool IsHpCascade
        {
            get;
            set;
        }

        public bool HasEm20
        {
            get;
            set;
        }

        public bool HasBuffer
        {
            get;
            set;
        }

        /// <summary>
        /// Stays 0 unless a factory sets it; Buffer sets 2 and HpCascade sets 5, and both also set
        /// IsHpCascade to true.
        /// </summary>
        public int HpCascadeConfig
        {
            get;
            set;
        }

        /// <summary>
        /// Buffer is the only factory that sets this to true.
        /// </summary>
        public bool IsPilotSupported
        {
            get;
            set;
        }

        #endregion Public Properties

        #region Public Methods

        public static DemoPlant Evo()
        {
            var gw = new DemoPlant();
            gw.GatewayId = "GALEVO";
            gw.GatewaySerial = "SN123";
            gw.GwSystemType = eGwSystemType.Galevo;
            gw.DhwDisabled = false;
            // Every factory passes Summer as the first argument. Unlike the factories that pass
            // EnumHelper<ePlantMode>.Values, Evo lists its modes by hand after it: Winter, Off,
            // Summer.
            gw.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                ePlantMode.Winter, ePlantMode.Off, ePlantMode.Summer);
            gw.IsHyBrid = false;
            gw.IsHp = false;
            gw.HasSolar = true;
            gw.ZoneNumbers = new[]{ 1, 2, 3 };
            gw.GasCost = 0.28;
            gw.ElectricityCost = 0.08;
            gw.HasVmc = true;
            gw.IsVmcR2 = false;
            gw.TimeProgIsTempRangeMode = true;
            return gw;
        }

        public static DemoPlant HeatingPump()
        {
            var x = new DemoPlant();
            x.GatewayId = "HEATING_PUMP";
            x.GatewaySerial = "SN345";
            x.GwSystemType = eGwSystemType.Galevo;
            x.DhwDisabled = false;
            // Passes EnumHelper<ePlantMode>.Values after the leading Summer, where Evo and Galileo
            // pass hand-picked modes.
            x.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                EnumHelper<ePlantMode>.Values);
            x.IsHyBrid = false;
            x.IsHp = true;
            x.HasSolar = false;
            x.ZoneNumbers = new[]{ 1, 2, 3 };
            x.TimeProgIsTempRangeMode = true;
            return x;
        }

        public static DemoPlant Hybrid()
        {
            var x = new DemoPlant();
            x.GatewayId = "HYBRID";
            x.GatewaySerial = "SN567";
            x.GwSystemType = eGwSystemType.Galevo;
            x.DhwDisabled = false;
            x.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                EnumHelper<ePlantMode>.Values);
            x.IsHyBrid = true;
            x.IsHp = false;
            x.HasSolar = true;
            x.ZoneNumbers = new[]{ 1, 2, 3 };
            x.HasBoiler = true;
            x.TimeProgIsTempRangeMode = true;
            return x;
        }

        public static DemoPlant HeatingPumpNoDhw()
        {
            var x = new DemoPlant();
            x.GatewayId = "HEATING_PUMP_NO_DHW";
            x.GatewaySerial = "SN456";
            x.GwSystemType = eGwSystemType.Galevo;
            // The only factory that sets DhwDisabled to true. It and Galileo are also the only
            // ones that leave TimeProgIsTempRangeMode at false.
            x.DhwDisabled = true;
            x.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                EnumHelper<ePlantMode>.Values);
            x.IsHyBrid = false;
            x.IsHp = true;
            x.HasSolar = true;
            x.ZoneNumbers = new[]{ 4, 5, 6 };
            return x;
        }

        public static DemoPlant Galileo()
        {
            var gw = new DemoPlant();
            gw.GatewayId = "GALILEO";
            gw.GatewaySerial = "SN234";
            // The only factory that uses Galileo2; every other factory uses Galevo.
            gw.GwSystemType = eGwSystemType.Galileo2;
            gw.DhwDisabled = false;
            gw.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                ePlantMode.Summer, ePlantMode.Off, ePlantMode.Winter);
            gw.IsHyBrid = false;
            gw.IsHp = false;
            gw.HasSolar = true;
            gw.ZoneNumbers = new[]{ 4, 5, 6 };
            gw.HasVmc = true;
            return gw;
        }

        /// <summary>
        /// Declared to return IDemoPlant rather than DemoPlant. It sets almost every property
        /// explicitly, including null Location and costs, so the whole configuration can be read
        /// here.
        /// </summary>
        public static IDemoPlant Buffer()
        {
            var x = new DemoPlant();
            x.GatewayId = "BUFFER";
            x.GatewaySerial = "SN567";
            x.GwSystemType = eGwSystemType.Galevo;
            x.DhwDisabled = false;
            x.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                EnumHelper<ePlantMode>.Values);
            x.IsHyBrid = false;
            x.IsHp = false;
            x.HasSolar = false;
            x.Location = null;
            x.ZoneNumbers = new[] { 1, 2 };
            x.HasVmc = false;
            x.IsVmcR2 = false;
            x.Currency = eCurrency.Euro;
            x.GasCost = null;
            x.ElectricityCost = null;
            x.HasBoiler = false;
            x.TimeProgIsTempRangeMode = true;
            x.HasSlp = false;
            x.IsHpCascade = true;

            x.HasEm20 = false;
            x.HasBuffer = true;
            x.HpCascadeConfig = 2;
            x.IsPilotSupported = true;
            return x;
        }

        /// <summary>
        /// Matches Buffer in every setting except GatewayId, serial, HpCascadeConfig (5 rather than
        /// 2) and IsPilotSupported, which stays false. DebugDemoEnvironment does not include it in
        /// its list.
        /// </summary>
        public static IDemoPlant HpCascade()
        {
            var x = new DemoPlant();
            x.GatewayId = "HPCASCADE";
            x.GatewaySerial = "SN5678";
            x.GwSystemType = eGwSystemType.Galevo;
            x.DhwDisabled = false;
            x.PlantMode = new OptionVariable<ePlantMode>(ePlantMode.Summer,
                EnumHelper<ePlantMode>.Values);
            x.IsHyBrid = false;
            x.IsHp = false;
            x.HasSolar = false;
            x.Location = null;
            x.ZoneNumbers = new[]{ 1, 2 };
            x.HasVmc = false;
            x.IsVmcR2 = false;
            x.Currency = eCurrency.Euro;
            x.GasCost = null;
            x.ElectricityCost = null;
            x.HasBoiler = false;
            x.TimeProgIsTempRangeMode = true;
            x.HasSlp = false;
            x.IsHpCascade = true;

            x.HasEm20 = false;
            x.HasBuffer = true;
            x.HpCascadeConfig = 5;
            return x;
        }

        /// <summary>
        /// Builds a whole Evo plant only to read its id. String == is ordinal and case-sensitive,
        /// so "GALEVO" gives true, while "galevo" or null gives false.
        /// </summary>
        public static bool IsGalevo(string gatewayId)
        {
            return Evo().GatewayId == gatewayId;
        }

        public static bool IsHeatingPump(string gatewayId)
        {
            // Equality is exact, so "HEATING_PUMP_NO_DHW" does not match even though it begins
            // with "HEATING_PUMP".
            return HeatingPump().GatewayId == gatewayId;
        }

        public static bool IsHybrid(string gatewayId)
        {
            // Same pattern against the id "HYBRID".
            return Hybrid().GatewayId == gatewayId;
        }

        public static bool IsBuffer(string gatewayId)
        {
            // GatewayId is read through the IDemoPlant that Buffer returns; only "BUFFER" matches.
            return Buffer().GatewayId == gatewayId;
        }

        #endregion Public Methods
    }
}
