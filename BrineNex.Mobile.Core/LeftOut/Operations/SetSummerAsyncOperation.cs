/*
 * Sets the plant to summer mode, with all the work done by the shared plant-mode base operation.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BrineNex.Mobile.Entities;
using BrineNex.Mobile.Entities.Repos;
using UtilsLite;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns;


namespace BrineNex.Mobile.Core.Operations
{
    public class SetSummerAsyncOperation : SetPlantModeAsyncOperationBase
    {
        /// <summary>
        /// Takes the first AppStateSnapshot among the untyped args, or passes null to the base if
        /// none is present.
        /// </summary>
        public SetSummerAsyncOperation(IEnumerable<object> args)
            : base(args.OfType<AppStateSnapshot>().FirstOrDefault(), ePlantMode.Summer)
        {
        }
    }
}
