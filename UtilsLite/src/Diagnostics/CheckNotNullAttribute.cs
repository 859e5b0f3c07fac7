using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// The marked member never gives null: its value (a property or a method's result) is to be
    /// checked against null.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class CheckNotNullAttribute : Attribute
    {
    }
}
