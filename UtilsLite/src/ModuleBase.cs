using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UtilsLite.Patterns;

namespace UtilsLite
{
    /// <summary>
    /// A piece of start-up configuration that runs once. Before it runs, its [Inject] properties are
    /// filled from InjectableBase.DependencyResolver, when one is set.
    /// </summary>
    public abstract class ModuleBase
    {
        private readonly object m_sync = new object();
        private bool m_hasRun;

        /// <summary>
        /// One new instance of each concrete type deriving from T, with a parameterless constructor,
        /// found in the given assemblies.
        /// </summary>
        public static IEnumerable<T> Find<T>(params Assembly[] assemblies)
            where T : ModuleBase
        {
            return assemblies
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => typeof(T).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .Select(type => (T)Activator.CreateInstance(type))
                .ToArray();
        }

        /// <summary>
        /// Runs _RunOnce the first time only; later calls do nothing.
        /// </summary>
        public void Run(params object[] args)
        {
            lock (m_sync)
            {
                if (m_hasRun)
                {
                    return;
                }
                m_hasRun = true;
            }
            var resolver = InjectableBase.DependencyResolver.Value;
            if (resolver != null)
            {
                DependencyInjectionHelper.InjectProperties(this, resolver);
            }
            _RunOnce(args);
        }

        protected abstract void _RunOnce(params object[] args);
    }
}
