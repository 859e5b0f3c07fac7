/*
 * Maps int keys to visibility flags and is sent and received as-is.
 */
using System.Collections.Generic;

namespace BrineNex.Mobile.Communications.Proxies
{
    public class VirtualZonesVisibilityDTO : Dictionary<int, bool>
    {
    }
}
