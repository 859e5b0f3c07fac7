namespace UtilsLite
{
    /// <summary>
    /// A pair whose items can be changed after it is made.
    /// </summary>
    public class MutableTuple<T1, T2>
    {
        public T1 Item1 { get; set; }

        public T2 Item2 { get; set; }
    }
}
