/*
 * Queues a change of the plant mode to Off through the shared plant-mode base, using the first
 * app-state snapshot found among the arguments, or null if none is present.
 */
using BrineNex.Mobile.Entities;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Extensions.IEnumerableOfTExt;

namespace BrineNex.Mobile.Core.Operations
{
    public class TurnOffAsyncOperation : SetPlantModeAsyncOperationBase
    {
        #region Ctors

        public TurnOffAsyncOperation(IEnumerable<object> args)
            : base(
                args.OfType<AppStateSnapshot>().FirstOrDefault(),
                ePlantMode.Off)
        {
        }

        #endregion
    }
}
