/*
 * Lets subclasses register typed mapping functions per (source, destination) type pair. Map
 * dispatches to them using its compile-time generic arguments.
 */
using System;
using System.Collections.Generic;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace SQLite.Repos
{
    public abstract class SQLiteObjMapperBase : ISQLiteObjMapper
    {
        private readonly Dictionary<Tuple<Type, Type>, Func<object, object, object>> m_dict = new Dictionary<Tuple<Type, Type>, Func<object, object, object>>();

        protected void _Register<TSource, TDest>(Func<TSource, TDest, TDest> mapperFunc)
        {
            Check.That<PreCondition>().WithId("180316175841").IsNotNull(mapperFunc);
            var signature = new Tuple<Type, Type>(typeof(TSource), typeof(TDest));
            // The wrapper casts the object arguments back to the registered types; Add throws if
            // the same pair is registered twice.
            m_dict.Add(signature, (src, dest) => mapperFunc((TSource)src, (TDest)dest));
        }

        public TDestination Map<TSource, TDestination>(TSource source, TDestination destination)
        {
            Check.That<PreCondition>().WithId("710201001215").IsNotNull(source);
            Check.That<PreCondition>().WithId("710201001216").IsNotNull(destination);

            // The lookup uses the static generic types, so a mapper for a subtype is found only
            // when the caller binds TSource or TDestination to that subtype, as the repositories
            // do through dynamic.
            var signature = new Tuple<Type, Type>(typeof(TSource), typeof(TDestination));
            var mapperFunc = m_dict.GetValueOrDefault(signature, () => null);
            Check.That<Assertion>().WithId("180319094115").IsNotNull(mapperFunc);

            return (TDestination)mapperFunc(source, destination);
        }
    }
}
