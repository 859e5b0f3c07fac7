/*
 * Adds IsFalse, the negation of a bool, as an extension method.
 */
namespace UtilsLite.Extensions
{
    public static class BooleanEx
    {
        public static bool IsFalse(this bool self)
        {
            return !self;
        }
    }
}
