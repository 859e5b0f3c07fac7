/*
 * Sets the plant mode to Cooling, taking the snapshot from the first AppStateSnapshot among args,
 * or null if there is none.
 */
using System.Collections.Generic;
using System.Linq;
using BrineNex.Mobile.Entities;

namespace BrineNex.Mobile.Core.Operations
{
    public class SetCoolingAsyncOperation : SetPlantModeAsyncOperationBase
    {
        public SetCoolingAsyncOperation(IEnumerable<object> args)
        : base(args.OfType<AppStateSnapshot>().FirstOrDefault(), ePlantMode.Cooling)
        {}      
    }
}
