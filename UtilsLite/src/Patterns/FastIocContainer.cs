/*
 * Holds factories registered per service type and hands out instances as an IDependencyResolver.
 * Register appends an Entry until the container is frozen, and Resolver freezes it. Resolve needs
 * exactly one Entry, while ResolveMany builds an instance from each Entry. An Entry either calls
 * its factory on every request or keeps the first instance. It passes the container to the factory
 * so nested dependencies resolve through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Extensions;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns
{
	public class FastIocContainer : FreezableObj, IDependencyResolver
	{
		public FastIocContainer(int capacity = 0)
		{
			// A capacity of zero or less falls back to the dictionary's default sizing.
			if (capacity <= 0)
			{
				m_dictionary = new Dictionary<Type, List<Entry>>();
			}
			else
			{
				m_dictionary = new Dictionary<Type, List<Entry>>(capacity);
			}
		}

		public FastIocContainer Register<T, TImpl>(Func<IDependencyResolver, TImpl> initInstance, eReuse reuse = eReuse.None)
			where TImpl : class, T
		{
			_CheckNotFrozen();
			// Several registrations for one service type collect in the same list. That makes
			// Resolve fail for the type but lets ResolveMany return them all.
			m_dictionary.GetValueOrAdd(typeof(T), () => new List<Entry>())
				.Add(new Entry(initInstance, reuse, this));
			return this;
		}

		public FastIocContainer RegisterSelf<T>(Func<IDependencyResolver, T> initInstance, eReuse reuse = eReuse.None)
			where T : class
		{
			Register<T, T>(initInstance, reuse);
			return this;
		}

		/// <summary>
		/// Ensure no more registration happen after this method is called, only resolve the started dependencies.
		/// </summary>
		/// <returns></returns>
		public IDependencyResolver Resolver()
		{
			Freeze();
			return this;
		}

		#region IDependencyResolver members

		object IDependencyResolver.Resolve(Type type)
		{
			m_dictionary.TryGetValue(type, out var list);
			// Fails for an unknown type and also for a type with more than one registration.
			Check.That<Assertion>()
				.WithId("191107083623")
				.IsNotNullOrEmpty(list, "Registration not found for \"" + type.FullName + "\"")
				.WithId("191107083806")
				.IsTrue(list.Count == 1, "Multiple registrations found for \"" + type.FullName + "\"");
			return list.First().CreateInstance();
		}

		T IDependencyResolver.Resolve<T>()
		{
			return (T)((IDependencyResolver)this).Resolve(typeof(T));
		}

		IEnumerable<T> IDependencyResolver.ResolveMany<T>()
		{
			m_dictionary.TryGetValue(typeof(T), out var list);
			Check.That<Assertion>()
				.WithId("191107084305")
				.IsNotNullOrEmpty(list, "Registration not found for \"" + typeof(T).FullName + "\"");
			// ToArray builds every instance now rather than on enumeration. OfType drops null
			// results.
			return list
				.Select(x => x.CreateInstance())
				.OfType<T>()
				.ToArray();
		}

		#endregion IDependencyResolver members

		public void AssertConfigurationIsValid()
		{
			// Instances created below only pull in their own dependencies through Injectable
			// fields when early loading is on and the shared resolver is set.
			Check.That<PreCondition>()
				.WithId("191109141847")
				.IsTrue(!(bool)InjectableBase.EarlyLoadingDisabled, "Configuration validity cannot be asserted if EarlyLoading is disabled")
				.WithId("191109180320")
				.IsTrue(InjectableBase.DependencyResolver.Initialized, "InjectableBase.DependencyResolver is not initialized");
			var chrono = new Diagnostics.Stopwatch();
			chrono.Start();
			foreach (var pair in this.m_dictionary)
			{
				var type = pair.Key;
				try
				{
					foreach (var entry in pair.Value)
					{
						// L'instance crée en construit une autre, qui en résolve une autre, etc…
						entry.CreateInstance();
					}
				}
				catch (Exception ex)
				{
					// Names the service type whose registration failed and keeps the original
					// error as the inner exception.
					throw new InvalidOperationException("Failure on type " + type.FullName, ex);
				}
			}
			chrono.Stop();
			var elapsedMs = (int)chrono.ElapsedMilliseconds;
			Logger.WriteDebug(string.Format("Dependency object graph loaded in {0} msecs", elapsedMs));
		}

		/// <summary>
		/// Describes a registration of a dependency.
		/// </summary>
		public class Entry
		{
			public Entry(Func<IDependencyResolver, object> factory, eReuse reuse, IDependencyResolver resolver)
			{
				m_factory = factory;
				m_reuse = reuse;
				m_resolver = resolver;
				if (m_reuse == eReuse.Singleton)
				{
					m_locker = new object();
				}
			}

			/// <summary>
			/// Crée l'instance concrète du type de donnée
			/// </summary>
			/// <returns></returns>
			/// <remarks>
			/// L'instance retournée est soit nouvelle à chaque appel, soit la première instance créée pour les dépendances enregistrées comme singleton.
			/// </remarks>
			public object CreateInstance()
			{
				switch (m_reuse) {
				case eReuse.None:
					return m_factory(m_resolver);
				default:
					// The volatile read skips the lock once a value is set. The second check stops
					// two threads that both saw null from running the factory twice. A factory
					// that returns null is called again on the next request.
					if (m_singleton == null)
					{
						lock (m_locker)
						{
							if (m_singleton == null)
							{
								m_singleton = m_factory(m_resolver);
							}
						}
					}
					return m_singleton;
				}
			}

			// GUIDELINE: Ajout de champ privé

			private readonly Func<IDependencyResolver, object> m_factory;
			private readonly eReuse m_reuse;
			private readonly IDependencyResolver m_resolver;
			private readonly object m_locker;
			private volatile object m_singleton;
		}

		// GUIDELINE: Ajout de champ privé

		private readonly Dictionary<Type, List<Entry>> m_dictionary;
	}
}
