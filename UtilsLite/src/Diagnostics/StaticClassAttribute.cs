using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The marked class holds only static members and is never instantiated.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class StaticClassAttribute : Attribute
    {
    }
}
