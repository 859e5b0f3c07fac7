using System;

namespace UtilsLite.Extensions
{
    public static class EnumEx
    {
        /// <summary>
        /// The member's number, e.g. for an int extra.
        /// </summary>
        public static int Number<TEnum>(this TEnum self)
            where TEnum : struct, Enum
        {
            return Convert.ToInt32(self);
        }
    }
}
