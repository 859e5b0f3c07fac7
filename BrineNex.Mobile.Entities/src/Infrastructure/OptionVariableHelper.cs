/*
 * Decides whether an OptionVariable carries usable data: it is defined only when it is non-null
 * and its AllowedOptions holds at least one entry, with a null list counted as empty. The active
 * value is not examined.
 */
namespace BrineNex.Mobile.Entities.Infrastructure
{
    #region Usings

    using BrineNex.Common.UnitOfMeasures;
    using System;
    using System.Linq;
    using UtilsLite;
    using UtilsLite.Extensions;

    #endregion

    public static class OptionVariableHelper
    {
        public static bool IsDefined<T>(
            this OptionVariable<T> self
            )
            where T : struct, IComparable, IFormattable
        {
            if (self==null)
            {
                return false;
            }
            return self.AllowedOptions.EmptyIfNull().Any();
        }
    }
}
