/*
 * Adapts an Autofac container to IDependencyResolver. Each resolution failure is reported to
 * ExceptionManager and then rethrown, so callers still see the original exception.
 */
using System;

using Autofac;

using UtilsLite.Diagnostics;
using UtilsLite.Patterns;

namespace BrineNex.Mobile.Infrastructure
{
    public class AutofacResolver
        : DiagnosableObject, IDependencyResolver
    {
        private readonly IContainer m_container;

        public AutofacResolver(IContainer container)
        {
            // The container is required and stays fixed for the resolver's lifetime.
            Check.That<PreCondition>().WithId("710201000322").IsNotNull(container);
            this.m_container = container;
        }

        public object Resolve(Type type)
        {
            try
            {
                return m_container.Resolve(type);
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
                // A bare throw keeps the original stack trace after the exception has been
                // reported.
                throw;
            }
        }

        public T Resolve<T>()
        {
            try
            {
                return m_container.Resolve<T>();
            }
            catch (Exception ex)
            {
                ExceptionManager.Manage(ex);
                throw;
            }
        }
    }
}
