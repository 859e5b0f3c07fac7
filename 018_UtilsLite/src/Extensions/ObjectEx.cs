using System;
using System.Globalization;

namespace UtilsLite.Extensions
{
    public static class ObjectEx
    {
        /// <summary>
        /// False for every value type, since a value is never a null reference.
        /// </summary>
        public static bool IsNullReference<T>(this T self)
        {
            return self == null;
        }

        public static T CloneMe<T>(this T self) where T : ICloneable
        {
            return (T)self.Clone();
        }

        public static bool Not(this bool self)
        {
            return !self;
        }

        /// <summary>
        /// The object as a T: as it is when it is one, else converted (numbers into enums too).
        /// </summary>
        public static T Cast<T>(this object self)
        {
            if (self is T)
            {
                return (T)self;
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
            {
                return (T)Enum.ToObject(type, Convert.ChangeType(self, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }
            return (T)Convert.ChangeType(self, type, CultureInfo.InvariantCulture);
        }
    }
}
