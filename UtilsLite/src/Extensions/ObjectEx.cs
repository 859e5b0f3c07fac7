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

        /// <summary>
        /// Runs action on self and gives self back, so an object can be set up where it is made.
        /// </summary>
        public static T Let<T>(this T self, Action<T> action)
        {
            action(self);
            return self;
        }

        public static T CloneMe<T>(this T self) where T : ICloneable
        {
            return self == null ? default(T) : (T)self.Clone();
        }

        /// <summary>
        /// func applied to self, or null when self is null.
        /// </summary>
        public static TResult IfNotNull<T, TResult>(this T self, Func<T, TResult> func)
            where T : class
            where TResult : class
        {
            return self == null ? null : func(self);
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

        /// <summary>
        /// The public properties of the object, one "Name: value" a line, the values of nested
        /// objects indented below them down to maxDepth levels. Strings and values print as they are.
        /// </summary>
        public static string Dump(this object self, int maxDepth = 3)
        {
            var sb = new System.Text.StringBuilder();
            _Dump(self, maxDepth, string.Empty, sb);
            return sb.ToString();
        }

        private static void _Dump(object obj, int depth, string indent, System.Text.StringBuilder sb)
        {
            if (obj == null || obj is string || obj.GetType().IsPrimitive || obj is System.Enum || obj is System.ValueType || depth <= 0)
            {
                sb.AppendLine(indent + (obj ?? "null"));
                return;
            }
            foreach (var prop in obj.GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
            {
                if (prop.GetIndexParameters().Length > 0) continue;
                object value;
                try { value = prop.GetValue(obj); }
                catch (System.Exception e) { value = e.GetType().Name; }
                if (value == null || value is string || value.GetType().IsPrimitive || value is System.Enum || value is System.ValueType || depth <= 1)
                {
                    sb.AppendLine(indent + prop.Name + ": " + (value ?? "null"));
                }
                else
                {
                    sb.AppendLine(indent + prop.Name + ":");
                    _Dump(value, depth - 1, indent + "  ", sb);
                }
            }
        }
    }
}
