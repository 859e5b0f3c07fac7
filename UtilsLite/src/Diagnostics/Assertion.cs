/*
 * A check kind whose failures throw InvalidOperationException.
 */
using System;

namespace UtilsLite.Diagnostics
{
    public class Assertion : CheckType
    {
        protected override Exception _CreateException(string message)
        {
            return new InvalidOperationException(message);
        }
    }
}
