namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Measures elapsed time, as System.Diagnostics.Stopwatch does.
    /// </summary>
    public class Stopwatch : System.Diagnostics.Stopwatch
    {
    }
}
