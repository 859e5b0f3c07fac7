/*
 * Fluent builder for an MVVM relay command that takes one typed argument, T1. The model and the
 * expression naming its IMvvmCommand<T1> property are fixed at construction. Later calls collect
 * the observable properties that trigger re-evaluation and the rule for Enabled, in any order,
 * each returning this builder. Execute hands all of it, with an Action<T1>, to MvvmRelayCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns.Mvvm
{
    /// <summary>
    /// Collects what decides Enabled (the triggers and the rule) and makes the command on Execute,
    /// which stores it into the model property the expression names.
    /// </summary>
    public class MvvmRelayCommandBuilder<TModel, T1> where TModel : VwModel
    {
        private readonly TModel m_model;
        private readonly Expression<Func<TModel, IMvvmCommand<T1>>> m_expression;
        private readonly List<IObservableProperty> m_triggers = new List<IObservableProperty>();
        /// <summary>
        /// Null unless AlwaysEnabled or Enabled is called, and passed to the command as it stands;
        /// the later of the two calls replaces the earlier.
        /// </summary>
        private Func<TModel, bool> m_enabledEvaluator;

        public MvvmRelayCommandBuilder(TModel model, Expression<Func<TModel, IMvvmCommand<T1>>> expression)
        {
            Check.That<PreCondition>()
                .IsNotNull(model)
                .IsNotNull(expression);

            m_model = model;
            m_expression = expression;
        }

        public MvvmRelayCommandBuilder<TModel, T1> AlwaysEnabled()
        {
            m_enabledEvaluator = m => true;
            return this;
        }

        public MvvmRelayCommandBuilder<TModel, T1> Enabled(Func<TModel, bool> enabledEvaluator)
        {
            Check.That<PreCondition>().IsNotNull(enabledEvaluator);

            m_enabledEvaluator = enabledEvaluator;
            return this;
        }

        public MvvmRelayCommandBuilder<TModel, T1> DependsOn(Func<TModel, IObservableProperty> propGetter)
        {
            Check.That<PreCondition>().IsNotNull(propGetter);

            // The getter is applied to the model right away, so the property is chosen now. A
            // property already in the list, judged by its Equals, is skipped.
            var observable = propGetter(m_model);
            if (!m_triggers.Contains(observable))
            {
                m_triggers.Add(observable);
            }
            return this;
        }

        /// <summary>
        /// Adds as triggers all the observables of the model that the filter accepts.
        /// </summary>
        public MvvmRelayCommandBuilder<TModel, T1> DependsWhere(Func<IObservableProperty, bool> filter)
        {
            Check.That<PreCondition>().IsNotNull(filter);

            // Null entries in ObservableProperties are dropped before the filter is called.
            foreach (var observable in m_model.ObservableProperties.Where(x => x != null && filter(x)))
            {
                if (!m_triggers.Contains(observable))
                {
                    m_triggers.Add(observable);
                }
            }
            return this;
        }

        public IMvvmCommand<T1> Execute(Action<T1> executor)
        {
            // Every call builds a new command from the builder's current state, so calling Execute
            // twice gives two commands.
            return new MvvmRelayCommand<TModel, T1>(m_model, m_expression, executor, m_triggers, m_enabledEvaluator);
        }
    }
}
