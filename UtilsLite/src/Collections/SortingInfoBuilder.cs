/*
 * Builds an ordered list of sort keys for one model type through chained calls. The static
 * WithModel starts a builder, and each Append adds one key in call order. ToList hands back a
 * snapshot.
 */
namespace UtilsLite.Collections
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using UtilsLite.Diagnostics;
    using UtilsLite.Reflection;
    public class SortingInfoBuilder
    {
        public static SortingInfoBuilder<TModel> WithModel<TModel>()
        {
            return new SortingInfoBuilder<TModel>();
        }
    }

    public class SortingInfoBuilder<TModel>
    {
        private readonly List<SortingInfo> m_list = new List<SortingInfo>();

        public SortingInfoBuilder<TModel> Clear()
        {
            m_list.Clear();
            return this;
        }

        public SortingInfoBuilder<TModel> Append<TResult>(Expression<Func<TModel, TResult>> expression)
        {
            return Append(expression, descending: false);
        }

        public SortingInfoBuilder<TModel> Append<TResult>(Expression<Func<TModel, TResult>> expression, bool descending)
        {
            // The property name is read from the lambda expression. default(TModel) only supplies
            // the model type.
            var name = ReflectionHelper.PropertyName(default(TModel), expression);
            m_list.Add(new SortingInfo(typeof(TModel), name, descending));
            return this;
        }

        public IList<SortingInfo> ToList()
        {
            // Returns an array copy, so later Append or Clear calls do not change a list already
            // handed out.
            return m_list.ToArray();
        }

        /// <summary>
        /// Starts a builder for another model that carries over the keys already added, and those
        /// keys keep their original model type.
        /// </summary>
        public SortingInfoBuilder<T> WithModel<T>()
        {
            var builder = new SortingInfoBuilder<T>();
            builder.m_list.AddRange(m_list);
            return builder;
        }
    }
}
