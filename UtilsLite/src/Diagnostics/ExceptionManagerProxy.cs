using System;

namespace UtilsLite.Diagnostics
{
    /// <summary>
    /// Hands the exceptions a class catches to Handler, naming the class and the policy. With no
    /// Handler, or when Handler returns null, the exception is swallowed; an exception Handler
    /// returns is thrown.
    /// </summary>
    public class ExceptionManagerProxy
    {
        public static ExceptionHandler Handler { get; set; }

        private readonly Type m_catcherType;

        public ExceptionManagerProxy(Type catcherType)
        {
            m_catcherType = catcherType;
        }

        public void Manage(Exception exception)
        {
            _Manage(exception, null);
        }

        /// <summary>
        /// As Manage, first writing to the log what was being done when the exception was caught.
        /// </summary>
        public void Manage(Exception exception, params string[] context)
        {
            if (context != null && context.Length > 0)
            {
                Logger.WriteDebug("{0}: {1}", m_catcherType.Name, string.Join(", ", context));
            }
            _Manage(exception, null);
        }

        public void ManageWith<TPolicy>(Exception exception)
        {
            _Manage(exception, typeof(TPolicy));
        }

        private void _Manage(Exception exception, Type policyType)
        {
            var handler = Handler;
            if (handler == null)
            {
                System.Diagnostics.Debug.WriteLine(m_catcherType.Name + ": " + exception);
                return;
            }
            var toThrow = handler(exception, new ExceptionContext(m_catcherType, policyType));
            if (toThrow != null)
            {
                throw toThrow;
            }
        }
    }
}
