using System;

namespace UtilsLite
{
    /// <summary>
    /// Marks a member that an object dump leaves out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class SkipDumpAttribute : Attribute
    {
    }
}
