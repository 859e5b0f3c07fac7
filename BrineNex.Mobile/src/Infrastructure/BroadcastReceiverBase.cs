/*
 * Base class for broadcast receivers. It fills the receiver's injectable members from the global
 * dependency resolver and gives each receiver its own logger and exception-manager proxies.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Threading;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public abstract class BroadcastReceiverBase 
        : BroadcastReceiver
    {
        readonly LoggerProxy m_logger;
        readonly ExceptionManagerProxy m_exceptionManager;

        public ExceptionManagerProxy ExceptionManager => m_exceptionManager;
        public LoggerProxy Logger => m_logger;

        protected BroadcastReceiverBase()
        {
            this.InjectProperties(InjectableBase.DependencyResolver.Value);

            m_logger = new LoggerProxy(this);
            // Built from GetType(), so exceptions are tied to the concrete subclass type, not to
            // this base class.
            m_exceptionManager = new ExceptionManagerProxy(GetType());
        }
    }
}
