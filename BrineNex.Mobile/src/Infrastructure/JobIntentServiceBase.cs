/*
 * Base for the app's job intent services, holding their job ids and giving each subclass a logger,
 * an exception manager and an injected app state.
 */
using Android.Content;
using Android.Util;
using BrineNex.Mobile.Core;
using AndroidX.Core.App;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public abstract class JobIntentServiceBase : JobIntentService
    {
        /// <summary>
        /// The three service ids have distinct values, which keeps the jobs of these services
        /// apart.
        /// </summary>
        public const int GeofenceTransitionsJobIntentIntentServiceId = 573;
        public const int MyIntentServiceId = 574;
        public const int AckNotificationMessageIntentServiceId = 575;

        readonly LoggerProxy m_logger;
        readonly ExceptionManagerProxy m_exceptionManager;
        public ExceptionManagerProxy ExceptionManager => m_exceptionManager;

        public LoggerProxy Logger => m_logger;

        public readonly Injectable<ReadOnlyAppState> AppState = new Injectable<ReadOnlyAppState>();

        protected JobIntentServiceBase()
        {
            // Injection runs first, before the proxies are built, and with no null check on the
            // resolver, unlike FragmentBase.
            this.InjectProperties(InjectableBase.DependencyResolver.Value);
            m_logger = new LoggerProxy(this);
            m_exceptionManager = new ExceptionManagerProxy(GetType());
        }
    }
}
