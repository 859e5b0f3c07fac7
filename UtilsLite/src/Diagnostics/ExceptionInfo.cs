/*
 * Copies an exception's full type name, message and stack trace into strings, and follows
 * InnerException recursively, so a chain of nested exceptions becomes a chain of ExceptionInfo
 * that ToString prints outermost first.
 */
using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// What a log keeps of an exception.
    /// </summary>
    public class ExceptionInfo
    {
        public ExceptionInfo(Exception exception)
        {
            TypeName = exception.GetType().FullName;
            Message = exception.Message;
            // StackTrace is null for an exception that was never thrown.
            StackTrace = exception.StackTrace;
            if (exception.InnerException != null)
            {
                InnerException = new ExceptionInfo(exception.InnerException);
            }
        }

        public string TypeName { get; private set; }
        public string Message { get; private set; }
        public string StackTrace { get; private set; }
        public ExceptionInfo InnerException { get; private set; }

        public override string ToString()
        {
            // Each inner exception follows a new line and "---> " through its own ToString, so a
            // chain two deep prints two blocks.
            return TypeName + ": " + Message + Environment.NewLine + StackTrace
                + (InnerException != null ? Environment.NewLine + "---> " + InnerException : string.Empty);
        }
    }
}
