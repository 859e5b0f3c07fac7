/*
 * Lets the type argument be inferred, as in Option.Some(5) instead of Option<int>.Some(5).
 */
namespace UtilsLite
{
    public static class Option
    {
        public static Option<T> None<T>()
        {
            return Option<T>.None;
        }

        public static Option<T> Some<T>(T value)
        {
            return Option<T>.Some(value);
        }
    }
}
