namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The code reached a state it does not expect; the message is the id of the place that found it.
    /// </summary>
    public class UnexpectedStateException : DiagnosticException
    {
        public UnexpectedStateException(string id)
            : base(id)
        {
        }
    }
}
