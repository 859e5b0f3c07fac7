using System.Collections.Generic;

namespace UtilsLite
{
    /// <summary>
    /// Common base of all DynEnum&lt;TEnum&gt;. Holds the powers of two, ascending, that the flags
    /// enums are checked and split against.
    /// </summary>
    public abstract class DynEnum
    {
        protected static readonly IList<decimal> ms_powersOfTwo = _PowersOfTwo();

        private static IList<decimal> _PowersOfTwo()
        {
            var list = new List<decimal>(64);
            decimal power = 1;
            for (var i = 0; i < 64; i++)
            {
                list.Add(power);
                power *= 2;
            }
            return list.AsReadOnly();
        }
    }
}
