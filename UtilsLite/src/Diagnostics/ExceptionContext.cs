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

        public ExceptionContext(Type catcherType, Type policyType, eExceptionKind exceptionKind)
            : this(catcherType, policyType)
        {
            ExceptionKind = exceptionKind;
        }

        public Type CatcherType { get; private set; }
        public eExceptionKind ExceptionKind { get; private set; }
        public Type PolicyType { get; private set; }
    }
}
