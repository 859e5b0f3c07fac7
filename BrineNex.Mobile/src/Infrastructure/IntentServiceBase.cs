/*
 * Base class for intent services: every instance gets its properties injected from one static
 * resolver and holds a logger and an exception manager for its concrete type. InitializeResolver
 * must be called exactly once, before any derived service is constructed, because the constructor
 * reads the static resolver.
 */
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Patterns;

using Android.App;
using Android.Content;
using BrineNex.Mobile.Core;

namespace BrineNex.Mobile.Infrastructure {
	public abstract class IntentServiceBase : IntentService {
		#region fields
		private static IDependencyResolver ms_resolver;
		
		private readonly LoggerProxy m_logger;
		private readonly ExceptionManagerProxy m_exceptionManager;
		#endregion fields
		#region properties
		[Inject]
		public ReadOnlyAppState AppState { get; set; }
		
		public ExceptionManagerProxy ExceptionManager { get { return m_exceptionManager; } }
		public LoggerProxy Logger { get { return m_logger; } }
		#endregion properties
		#region public methods
		public static void InitializeResolver(IDependencyResolver resolver) {
			Check.That<PreCondition>().WithId("710201000339").IsNotNull(resolver);
			// A second initialisation fails this precondition, so the resolver cannot be replaced
			// later.
			Check.That<PreCondition>().WithId("710201000340").IsTrue(ms_resolver == null);
			ms_resolver = resolver;
		}
		#endregion public methods
		#region constructors
		protected IntentServiceBase() {
			// Injection runs first in the constructor, so injected properties such as AppState are
			// set before the rest of construction.
			this.InjectProperties(ms_resolver);
			m_logger = new LoggerProxy(this);
			m_exceptionManager = new ExceptionManagerProxy(GetType());
		}
		#endregion constructors
	}
}
