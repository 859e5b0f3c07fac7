/*
 * Supplies demo-mode display texts: an optional plant name for a gateway id, zone names, and
 * labels for integer mode option values.
 */
using System.Collections.Generic;
using UtilsLite;

namespace BrineNex.Mobile.Demo.Infrastructure
{
    public interface IDemoTextProvider
    {
        Option<string> PlantName(string gatewayId);
        List<string> ZoneNames();

        string TextForDhwModeOption(int value);
            
        string TextForHybridTankChargeMode(int value);

        string TextForHybridModeOption(int value);
    }
}
