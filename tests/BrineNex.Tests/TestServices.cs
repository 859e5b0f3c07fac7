using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite;
using UtilsLite.Patterns;

namespace BrineNex.Tests
{
    /// <summary>
    /// InjectableBase.DependencyResolver can be set once per run, so the test classes share one
    /// resolver: each adds the services it needs here, and a type is answered from the first set
    /// that has it.
    /// </summary>
    public static class TestServices
    {
        private static readonly List<IDictionary<Type, object>> ms_sets = new List<IDictionary<Type, object>>();

        /// <summary>
        /// The enum lists the app registers at its start (EnumHelperLoader), before any test reads them.
        /// </summary>
        static TestServices()
        {
            if (EnumHelper.MapFactory.TryInitialize(new UtilsLite.Collections.ConcurrentMapFactory(4, 97)))
                BrineNex.Mobile.EnumHelperLoader.Load();
        }

        public static void Add(IDictionary<Type, object> services)
        {
            lock (ms_sets)
            {
                ms_sets.Add(services);
            }
            InjectableBase.DependencyResolver.TryInitialize(new Resolver());
        }

        /// <summary>
        /// Moves a set to the front or the back: a test class puts its set first while its tests run
        /// and back after, so classes that register the same types do not answer each other's.
        /// </summary>
        public static void Use(IDictionary<Type, object> services, bool first = true)
        {
            lock (ms_sets)
            {
                ms_sets.Remove(services);
                ms_sets.Insert(first ? 0 : ms_sets.Count, services);
            }
            InjectableBase.DependencyResolver.TryInitialize(new Resolver());
        }

        private class Resolver : IDependencyResolver
        {
            public object Resolve(Type type)
            {
                lock (ms_sets)
                {
                    foreach (var set in ms_sets)
                    {
                        if (set.TryGetValue(type, out var service))
                            return service;
                    }
                }
                return null;
            }

            public T Resolve<T>() => (T)Resolve(typeof(T));
            public IEnumerable<T> ResolveMany<T>() => Resolve(typeof(IEnumerable<T>)) as IEnumerable<T> ?? Enumerable.Empty<T>();
        }
    }
}
