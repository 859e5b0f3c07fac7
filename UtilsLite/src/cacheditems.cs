/*
 * Attributes that attach an expiry period to cached methods, properties or fields; each turns a
 * number of minutes into a TimeSpan and rejects zero or negative values when constructed. The
 * generic-method variant also records a non-null type and, unlike the others, may appear several
 * times on one method.
 */
using System;
using UtilsLite.Diagnostics;

namespace UtilsLite
{
    [AttributeUsage(AttributeTargets.Method)]
    public class CachedMethodAttribute : Attribute
    {
        public CachedMethodAttribute(double expiresAfterMinutes)
        {
            Check.That<PreCondition>().WithId("150904175806").IsTrue(expiresAfterMinutes > 0);
            m_expiresAfterMinutes = TimeSpan.FromMinutes(expiresAfterMinutes);
        }

        public TimeSpan ExpiresAfter
        {
            get { return m_expiresAfterMinutes; }
        }

        private readonly TimeSpan m_expiresAfterMinutes;
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CachedGenericMethodAttribute : CachedMethodAttribute
    {
        public CachedGenericMethodAttribute(Type genericType, double expiresAfterMinutes) : base(expiresAfterMinutes)
        {
            Check.That<PreCondition>().WithId("150907113211").IsNotNull(genericType);
            m_genericType = genericType;
        }

        public Type GenericType
        {
            get { return m_genericType; }
        }

        private readonly Type m_genericType;
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CachedItemAttribute : Attribute
    {
        /// <summary>
        /// Minute counts for use as constructor arguments: Hour is 60 and Day is 24 × 60 = 1440, so
        /// passing Day gives an expiry of one day.
        /// </summary>
        public const double Hour = 60;
        public const double Day = 1440;

        public CachedItemAttribute(double expiresAfterMinutes)
        {
            Check.That<PreCondition>().WithId("181121144610").IsTrue(expiresAfterMinutes > 0);
            m_expiresAfterMinutes = TimeSpan.FromMinutes(expiresAfterMinutes);
        }

        public TimeSpan ExpiresAfter
        {
            get { return m_expiresAfterMinutes; }
        }

        private readonly TimeSpan m_expiresAfterMinutes;
    }
}
