using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Times code on behalf of one type through CodePerformanceLogger.
    /// </summary>
    public class CodePerformanceLoggerProxy
    {
        private readonly Type m_ownerType;

        public CodePerformanceLoggerProxy(Type ownerType)
        {
            m_ownerType = ownerType;
        }
    }
}
