/*
 * Builds the base plant-mode change with ePlantMode.HeatingOnly, using the first AppStateSnapshot
 * found among the arguments, or null when none is present.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;
using BrineNex.Mobile.Communications.Proxies;
using BrineNex.Mobile.Entities;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetHeatingOnlyAsyncOperation : SetPlantModeAsyncOperationBase
    {
        public SetHeatingOnlyAsyncOperation(IEnumerable<object> args)
            : base(
                args.OfType<AppStateSnapshot>().FirstOrDefault(),
                ePlantMode.HeatingOnly)
        {
        }
    }
}
