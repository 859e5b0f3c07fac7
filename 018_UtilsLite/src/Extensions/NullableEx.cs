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
    }
}
