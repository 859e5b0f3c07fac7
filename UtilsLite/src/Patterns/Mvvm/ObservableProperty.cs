/*
 * Holds one bindable value and reports each real change twice: through its own Changed event, and
 * through its view model's NotifyPropertyChanged under its name. A write is dropped when the
 * custom comparer, or object.Equals when there is none, finds it equal to the current value. A
 * property can instead be computed. An evaluator attached by one of the nested builders subscribes
 * to Changed on each trigger property, recomputes the value on every trigger change, and writes it
 * past the public setter, which ignores writes while an evaluator is attached. Pulse reads both
 * the view model and the name, which are set once from outside.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;
using UtilsLite.Reflection;

namespace UtilsLite.Patterns.Mvvm
{
    public class ObservableProperty<T> : DiagnosableObject,
        IObservableProperty,
        IComputableProperty<T>, IComputableProperty, IPulsable
    {
        private readonly SettableOnce<VwModel> m_viewModel =
            new SettableOnce<VwModel>();

        private readonly SettableOnce<string> m_name =
            new SettableOnce<string>();

        private Func<T, T, bool> m_equalityComparer;
        private T m_value;
        private IComputablePropertyEvaluator<T> m_evaluator;
        
        /// <summary>
        /// Returns true only when the value changed. Example with no comparer: current 5, new 5
        /// returns false and pulses nothing; new 6 stores 6, pulses when asked, and returns true.
        /// It is virtual, so derived properties can react to accepted changes.
        /// </summary>
        protected virtual bool _SetValue(T value, bool pulse)
        {
            if (m_equalityComparer != null ?
                m_equalityComparer(m_value, value) :
                object.Equals(m_value, value))
            {
                return false;
            }
            m_value = value;

            if (pulse)
            {
                Pulse();
            }

            return true;
        }

        protected bool _SetValue(T value)
        {
            return _SetValue(value, pulse: true);
        }

        /// <summary>
        /// Stores a change without raising Changed or notifying the view model, so evaluators that
        /// listen to this property do not rerun.
        /// </summary>
        protected internal void SetValueWithoutPulse(T value)
        {
            _SetValue(value, pulse: false);
        }

        /// <summary>
        /// Changed subscribers run first, including computed properties that depend on this one;
        /// the view model is notified after them. Any exception is passed to ExceptionManager and
        /// then rethrown with its original stack trace.
        /// </summary>
        protected internal void Pulse()
        {
            try
            {
                if (Changed != null)
                {
                    Changed(this, EventArgs.Empty);
                }

                m_viewModel.Value.NotifyPropertyChanged(
                    m_name.Value);
            } catch(Exception ex)
            {
                ExceptionManager.Manage(ex);
                throw;
            }
        }

        public T Value
        {
            get { return m_value; }
            // Writes to a computed property are silently ignored; evaluators write through
            // _SetValue instead.
            set { if (IsComputed) { return; } _SetValue(value); }
        }

        [SkipDump]
        public bool IsComputed
        {
            get { return m_evaluator != null; }
        }

        [SkipDump]
        public SettableOnce<VwModel> ViewModel
        {
            get { return m_viewModel; }
        }

        public SettableOnce<string> Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Replaces the equality test used by _SetValue and returns this for chaining; passing null
        /// brings back object.Equals.
        /// </summary>
        public ObservableProperty<T> WithEqualityComparer(Func<T, T, bool> value)
        {
            m_equalityComparer = value;
            return this;
        }

        /// <summary>
        /// A null property converts to default(T), for example false for bool, so expressions such
        /// as Error &amp;&amp; IsDirty can use properties directly.
        /// </summary>
        public static implicit operator T(ObservableProperty<T> source)
        {
            return source != null ? source.Value : default(T);
        }

        /// <summary>
        /// The value, as the short name that injectables and settable values also give it.
        /// </summary>
        public T _
        {
            get { return Value; }
        }

        #region IObservableProperty implementation

        public event EventHandler Changed;
        
        object IObservableProperty.Value
        {
            get { return Value; }
            // A value that is not of type T makes the cast throw; like the typed setter, the write
            // is ignored on a computed property.
            set { Value = (T)value; } 
        }

        #endregion

        #region IComputableProperty<T> implementation

        IComputablePropertyEvaluator<T> IComputableProperty<T>.Evaluator
        {
            get { return m_evaluator; }
            set { m_evaluator = value; }
        }

        /// <summary>
        /// The route evaluators use: it skips the IsComputed guard of Value and pulses when the
        /// value changed.
        /// </summary>
        void IComputableProperty<T>.SetValue(T value)
        {
            _SetValue(value);
        }

        void IComputableProperty.Evaluate()
        {
            var evaluator = ((IComputableProperty<T>)this).Evaluator;

            if (evaluator != null)
            {
                evaluator.Evaluate();
            }
        }

        bool IComputableProperty.IsComputed()
        {
            return ((IComputableProperty<T>)this).Evaluator != null;
        }

        #endregion

        #region IPulsable implementation

        void IPulsable.Pulse()
        {
            Pulse();
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Name.Value);
            sb.Append("=");

            // Gives text such as Name=NULL for a null value; otherwise the name, then =, then the
            // value's own text.
            if (Value.IsNullReference())
            {
                sb.Append("NULL");
            }
            else
            {
                sb.Append(Value);
            }

            return sb.ToString();
        }

        #endregion

        #region Computable property evaluators and builders

        /// <summary>
        /// Recomputes the target from a parameterless function whenever any trigger raises Changed;
        /// at least one trigger is required.
        /// </summary>
        public class ComputablePropertyEvaluator : IComputablePropertyEvaluator<T>
        {
            private readonly ObservableProperty<T> m_target;
            private readonly Func<T> m_evalFunc;

            public ComputablePropertyEvaluator(
                ObservableProperty<T> target,
                IEnumerable<IObservableProperty> triggers,
                Func<T> evalFunc)
            {
                Check.That<PreCondition>()
                    .WithId("170405095708")
                    .IsNotNull(target)
                    .WithId("170405100159")
                    .IsNotNullOrEmpty(triggers)
                    .WithId("170405095724")
                    .IsNotNull(evalFunc);

                m_target = target;
                m_evalFunc = evalFunc;

                foreach (IObservableProperty trigger in triggers)
                {
                    // Each trigger's Changed now runs Evaluate. A trigger listed twice would run
                    // it twice, which is why the builder removes duplicates.
                    trigger.Changed += _Handle_Trigger_Changed;
                }
            }

            public ComputablePropertyEvaluator(
                ObservableProperty<T> target,
                IObservableProperty trigger,
                Func<T> evalFunc) : this(
                    target,
                    EnumerableEx.Enumerate(trigger),
                    evalFunc)
            {
            }

            private void _Handle_Trigger_Changed(object sender, EventArgs e)
            {
                Evaluate();
            }

            public void Evaluate()
            {
                T value = m_evalFunc();
                // Goes through the virtual _SetValue, so overrides in derived properties also see
                // computed writes, and an unchanged result raises nothing.
                m_target._SetValue(value);
            }
        }

        /// <summary>
        /// Collects triggers for a parameterless evaluator; ObservablePropertyHelper.Compute hands
        /// out instances of it.
        /// </summary>
        public class ComputablePropertyEvaluatorBuilder
        {
            private readonly ObservableProperty<T> m_observable;
            private readonly List<IObservableProperty> m_triggers =
                new List<IObservableProperty>();

            public ComputablePropertyEvaluatorBuilder(ObservableProperty<T> observable)
            {
                Check.That<PreCondition>()
                    .WithId("170406143820")
                    .IsNotNull(observable);

                m_observable = observable;
            }

            public ComputablePropertyEvaluatorBuilder DependsOn(IObservableProperty observable)
            {
                Check.That<PreCondition>()
                    .WithId("170406143811")
                    .IsNotNull(observable);

                // A trigger that is already in the list is skipped, so each of its changes
                // recomputes the target once.
                if (!m_triggers.Contains(observable))
                {
                    m_triggers.Add(observable);
                }

                return this;
            }

            /// <summary>
            /// Call DependsOn at least once before this, because the evaluator rejects an empty
            /// trigger list.
            /// </summary>
            public void Apply(Func<T> evalFunc)
            {
                var evaluator = new ComputablePropertyEvaluator(
                    m_observable,
                    m_triggers,
                    evalFunc);

                ((IComputableProperty<T>)m_observable).Evaluator = evaluator;
                // Runs once right away, so the property reflects its triggers without waiting for
                // the first change; if the result equals the current value, nothing is pulsed.
                evaluator.Evaluate();
            }
        }

        /// <summary>
        /// Model-aware variant: the function receives the view model, and the trigger list may be
        /// null or empty. With no triggers, the value changes only when Evaluate is called
        /// directly.
        /// </summary>
        public class ComputablePropertyEvaluator<TModel> : IComputablePropertyEvaluator<T>
            where TModel : VwModel
        {
            private readonly TModel m_model;
            private readonly ObservableProperty<T> m_target;
            private readonly Func<TModel, T> m_evalFunc;

            public ComputablePropertyEvaluator(
                TModel model,
                ObservableProperty<T> target,
                IEnumerable<IObservableProperty> triggers,
                Func<TModel, T> evalFunc)
            {
                Check.That<PreCondition>()
                    .WithId("170403094644")
                    .IsNotNull(model)
                    .WithId("170403094654")
                    .IsNotNull(target)
                    .WithId("170403094714")
                    .IsNotNull(evalFunc);

                m_model = model;
                m_target = target;
                m_evalFunc = evalFunc;

                if (triggers != null)
                {
                    foreach (IObservableProperty trigger in triggers)
                    {
                        trigger.Changed += _Handle_ObservableProperty_Changed;
                    }
                }
            }

            private void _Handle_ObservableProperty_Changed(object sender, EventArgs e)
            {
                Evaluate();
            }

            public void Evaluate()
            {
                // The result goes through IComputableProperty<T>.SetValue, which pulses only on a
                // real change.
                T value = m_evalFunc(m_model);
                ((IComputableProperty<T>)m_target).SetValue(value);
            }
        }

        /// <summary>
        /// Builds a model-aware evaluator whose target is either a property picked from the model
        /// or a command's Enabled flag.
        /// </summary>
        public class ComputablePropertyEvaluatorBuilder<TModel> where TModel : VwModel
        {
            private readonly TModel m_model;
            private readonly ObservableProperty<T> m_target;
            private readonly List<IObservableProperty> m_triggers =
                new List<IObservableProperty>();

            public ComputablePropertyEvaluatorBuilder(
                TModel model,
                Func<TModel, ObservableProperty<T>> propGetter)
            {
                Check.That<PreCondition>()
                    .WithId("170403091152")
                    .IsNotNull(model)
                    .WithId("170403091208")
                    .IsNotNull(propGetter);

                m_model = model;
                m_target = propGetter(model);
            }

            public ComputablePropertyEvaluatorBuilder(
                TModel model,
                IMvvmCommandBase command)
            {
                Check.That<PreCondition>()
                    .WithId("170403091152")
                    .IsNotNull(model)
                    .WithId("170403091208")
                    .IsNotNull(command);

                m_model = model;
                // Enabled is cast to ObservableProperty<T>, which throws if it is of another type,
                // for example when T does not match.
                object enabled = command.Enabled;
                m_target = (ObservableProperty<T>)enabled;
            }

            /// <summary>
            /// The getter runs once, immediately, against the model given to the constructor;
            /// duplicates are skipped.
            /// </summary>
            public ComputablePropertyEvaluatorBuilder<TModel> DependsOn(
                Func<TModel, IObservableProperty> propGetter)
            {
                Check.That<PreCondition>()
                    .WithId("170403091217")
                    .IsNotNull(propGetter);

                IObservableProperty observable = propGetter(m_model);

                if (!m_triggers.Contains(observable))
                {
                    m_triggers.Add(observable);
                }

                return this;
            }

            public ComputablePropertyEvaluatorBuilder<TModel> DependsOn(
                IObservableProperty observable)
            {
                Check.That<PreCondition>()
                    .WithId("170403120946")
                    .IsNotNull(observable);

                if (!m_triggers.Contains(observable))
                {
                    m_triggers.Add(observable);
                }

                return this;
            }

            /// <summary>
            /// Unlike the parameterless builder, this Apply does not evaluate. The target keeps its
            /// value until a trigger changes or the returned evaluator's Evaluate is called.
            /// </summary>
            public IComputablePropertyEvaluator<T> Apply(Func<TModel, T> evalFunc)
            {
                Check.That<PreCondition>()
                    .WithId("170403091415")
                    .IsNotNull(evalFunc);

                var evaluator = new ComputablePropertyEvaluator<TModel>(
                    m_model,
                    m_target,
                    m_triggers,
                    evalFunc);

                ((IComputableProperty<T>)m_target).Evaluator = evaluator;
                return evaluator;
            }
        }

        #endregion
    }
}
