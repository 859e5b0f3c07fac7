/*
 * Thin extension and static helpers that forward to EnumHelper: a value is valid when
 * EnumHelper<TEnum>.Contains accepts it, parsing either falls back to a default or reports
 * success, and OrElse swaps an invalid value for a checked fallback.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    public static class EnumUtils
    {
        #region API
        public static bool IsValid<TEnum> (this TEnum value)
            where TEnum : struct, IComparable
        {
            return EnumHelper<TEnum>.Contains (value);
        }

        public static bool IsInvalid<TEnum> (this TEnum value)
            where TEnum : struct, IComparable
        {
            return !IsValid (value);
        }

        public static TEnum ParseOrDefault<TEnum> (string value, TEnum defaultValue)
            where TEnum : struct, IComparable
        {
            return EnumHelper<TEnum>.ParseOrDefault (value, defaultValue);
        }

        public static bool TryParse<TEnum> (string value, out TEnum result)
            where TEnum : struct, IComparable
        {
            return EnumHelper<TEnum>.TryParse (value, out result);
        }

        /// <summary>
        /// Falls back to elseValue when self is not a defined member; elseValue itself must be
        /// valid.
        /// </summary>
        public static TEnum OrElse<TEnum> (this TEnum self, TEnum elseValue)
            where TEnum : struct, IComparable
        {
            // The fallback is checked on every call, even when self is valid, so an invalid
            // elseValue fails the precondition whatever self is.
            Check.That<PreCondition> ().WithId ("170330131024").IsTrue (IsValid (elseValue));

            // An invalid self, such as a number cast to TEnum that Contains rejects, gives
            // elseValue; a valid self is returned unchanged.
            return IsInvalid (self) ? elseValue : self;
        }
        #endregion Api
    }
}
