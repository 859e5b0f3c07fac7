/*
 * A check type whose failed checks throw ArgumentException.
 */
using System;

namespace UtilsLite.Diagnostics
{
    public class PreCondition : CheckType
    {
        protected override Exception _CreateException(string message)
        {
            return new ArgumentException(message);
        }
    }
}
