/*
 * Holds a zone's virtual-zone settings: heat request mode, the heat and cool thermoregulation
 * modes, and a flag marking settings as unknown.
 */
using UtilsLite;


namespace BrineNex.Mobile.Entities
{

    public class VirtualZoneInfo : ICloneable
    {
        /// <summary>
        /// Only IsUndefined is set; the three modes keep their enum defaults.
        /// </summary>
        public static VirtualZoneInfo Undefined() 
        {
            return new VirtualZoneInfo { IsUndefined = true };
        }

        public bool IsUndefined { get; set; }

        public eVirtHeatRequestMode HeatRequestMode { get; set; }

        public eVirtThermoregModeHeat ThermoregModeHeat { get; set; }

        public eVirtThermoregModeCool ThermoregModeCool { get; set; }

        /// <summary>
        /// Copies all four properties into a new instance.
        /// </summary>
        public object Clone()
        {
            return new VirtualZoneInfo
            {
                HeatRequestMode = this.HeatRequestMode,
                ThermoregModeCool = this.ThermoregModeCool,
                ThermoregModeHeat = this.ThermoregModeHeat,
                IsUndefined = this.IsUndefined
            };
        }
    }
}
