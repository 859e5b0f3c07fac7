using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// A failure found by a diagnostic check of the code.
    /// </summary>
    public class DiagnosticException : Exception
    {
        public DiagnosticException(string message)
            : base(message)
        {
        }
    }
}
