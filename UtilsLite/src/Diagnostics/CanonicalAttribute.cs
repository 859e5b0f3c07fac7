using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The marked field holds the one instance that its owner works with; it is set once and not
    /// replaced by an equal copy.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class CanonicalAttribute : Attribute
    {
    }
}
