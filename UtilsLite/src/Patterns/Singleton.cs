using System;
using System.Reflection;

namespace UtilsLite.Patterns
{
    /// <summary>
    /// One shared instance of T, made on first use by the nested Factory class that T declares
    /// (T's constructor can then stay private).
    /// </summary>
    public abstract class Singleton<T> : DiagnosableObject where T : class
    {
        private static readonly Lazy<T> ms_instance = new Lazy<T>(_Create);

        protected interface IFactory
        {
            T Create();
        }

        public static T Instance
        {
            get { return ms_instance.Value; }
        }

        private static T _Create()
        {
            var factoryType = typeof(T).GetNestedType("Factory", BindingFlags.Public | BindingFlags.NonPublic);
            var factory = (IFactory)Activator.CreateInstance(factoryType, true);
            return factory.Create();
        }
    }
}
