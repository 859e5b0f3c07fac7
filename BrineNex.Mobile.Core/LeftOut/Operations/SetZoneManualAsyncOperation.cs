/*
 * Builds the base zone-mode change with eZoneMode.Manual, using the first AppStateSnapshot among
 * the arguments, or null when none is present.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using System.Collections.Generic;
using System.Linq;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetZoneManualAsyncOperation : SetZoneModeAsyncOperationBase
    {
        public SetZoneManualAsyncOperation(IEnumerable<object> args)
            : base(
                args.OfType<AppStateSnapshot>().FirstOrDefault(),
                eZoneMode.Manual)
        {
        }
    }
}
