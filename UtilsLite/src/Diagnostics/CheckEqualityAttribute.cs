using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The marked class is compared by value: its Equals and GetHashCode are to be checked for
    /// agreeing with each other.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class CheckEqualityAttribute : Attribute
    {
    }
}
