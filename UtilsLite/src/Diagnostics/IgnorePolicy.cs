namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Exception policy for exceptions that are expected and need no report.
    /// </summary>
    public class IgnorePolicy
    {
    }
}
