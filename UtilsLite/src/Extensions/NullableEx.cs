namespace UtilsLite.Extensions
{
    public static class NullableEx
    {
        /// <summary>
        /// The value, or default(T) when there is none.
        /// </summary>
        public static T ValueOrDefault<T>(this T? self) where T : struct
        {
            return self.GetValueOrDefault();
        }

        /// <summary>
        /// The value as a nullable that holds it.
        /// </summary>
        public static T? ToNullable<T>(this T self) where T : struct
        {
            return self;
        }

        public static T ValueOrDefault<T>(this T? self, T defaultValue) where T : struct
        {
            return self.GetValueOrDefault(defaultValue);
        }

        /// <summary>
        /// Converts the value with the invariant culture; null stays null.
        /// </summary>
        public static TTo? TryConvertInvariant<TFrom, TTo>(this TFrom? self) where TFrom : struct where TTo : struct
        {
            if (!self.HasValue)
                return null;
            return (TTo)System.Convert.ChangeType(self.Value, typeof(TTo), System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
