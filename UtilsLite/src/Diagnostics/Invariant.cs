/*
 * A check type whose failed checks throw InvalidOperationException, for broken invariants.
 */
using System;

namespace UtilsLite.Diagnostics
{
    public class Invariant : CheckType
    {
        protected override Exception _CreateException(string message)
        {
            return new InvalidOperationException(message);
        }
    }
}
