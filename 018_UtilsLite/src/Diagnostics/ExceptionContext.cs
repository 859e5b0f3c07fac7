using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Where an exception was caught and under which policy it is handled.
    /// </summary>
    public class ExceptionContext
    {
        public ExceptionContext(Type catcherType, Type policyType)
        {
            CatcherType = catcherType;
            PolicyType = policyType;
        }

        public Type CatcherType { get; private set; }
        public Type PolicyType { get; private set; }
    }
}
