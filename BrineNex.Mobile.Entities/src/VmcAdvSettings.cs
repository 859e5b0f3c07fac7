/*
 * Heat pump advanced settings extended with two VMC boost flags. Clone copies these flags and the
 * two inherited heat pump flags into a new VmcAdvSettings.
 */
using UtilsLite;

namespace BrineNex.Mobile.Entities
{
    public class VmcAdvSettings : HpAdvSettings
    {
        public bool IsBoostVmcOn { get; set; }

        public bool VmcBoostMode { get; set; }

        public override object Clone()
        {
            return new VmcAdvSettings
            {
                IsBoostVmcOn = this.IsBoostVmcOn,
                VmcBoostMode = this.VmcBoostMode,
                HeatingPumpQuiet = this.HeatingPumpQuiet,
                HeatingPumpBoostDhw = this.HeatingPumpBoostDhw
            };
        }
    }
}
