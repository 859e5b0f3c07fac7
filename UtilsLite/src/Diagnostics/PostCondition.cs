/*
 * A check type whose failed checks throw InvalidOperationException, the same exception Invariant
 * throws.
 */
using System;

namespace UtilsLite.Diagnostics
{
    public class PostCondition : CheckType
    {
        protected override Exception _CreateException(string message)
        {
            return new InvalidOperationException(message);
        }
    }
}
