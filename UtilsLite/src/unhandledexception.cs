/*
 * Wraps an inner exception with a message naming the suspected object's type and its line number.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    public class UnhandledException : Exception
    {
        public UnhandledException(IDiagnosableObject suspectedObj, Exception innerException) :
            base(string.Format("{0} at line {1}", suspectedObj.GetType(), suspectedObj.LineNo), innerException)
        {
        }
    }
}
