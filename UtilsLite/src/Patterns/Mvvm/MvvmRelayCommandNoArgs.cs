/*
 * A view-model command that runs its delegate with the given arguments, but only when its enabled
 * state, recomputed just before, allows it. The constructor stores the command in the model
 * property that the expression names. When an enabled evaluator is given, it then builds the
 * evaluator for that state, depending on each listed trigger property. Execute goes through
 * Evaluate first, so the enabled check sees a freshly computed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using UtilsLite.Diagnostics;
using UtilsLite.Reflection;

namespace UtilsLite.Patterns.Mvvm
{
    public class MvvmRelayCommand<TModel> : MvvmRelayCommandBase<TModel>,
        IMvvmCommand where TModel : VwModel
    {
        private readonly Action<object[]> m_executor; 

        public MvvmRelayCommand(
            TModel model,
            Expression<Func<TModel, IMvvmCommand>> expression,
            Action<object[]> executor,
            List<IObservableProperty> enabledTriggers,
            Func<TModel, bool> enabledEvaluator) : base(
                model,
                model.PropertyName(expression))
        {
            Check.That<PreCondition>()
                .WithId("170403105701")
                .IsNotNull(expression)
                .WithId("170403105632")
                .IsNotNull(executor);

            m_executor = executor;
            // The model property must hold this command before the expression is compiled and
            // invoked below, since that call reads the command back from the model.
            model.PropertyInfos.First(x => x.Name == Name).Setter(model, this);

            if (enabledEvaluator != null)
            {
                IMvvmCommand cmd = expression.Compile()(model);

                var builder =
                new ObservableProperty<bool>.ComputablePropertyEvaluatorBuilder<TModel>(
                    model,
                    cmd);

                if (enabledTriggers != null)
                {
                    foreach (IObservableProperty trigger in enabledTriggers)
                    {
                        builder.DependsOn(trigger);
                    }
                }

                builder.Apply(enabledEvaluator);
            }
        }

        public void Execute(params object[] args)
        {
            Evaluate();

            if (!Enabled)
            {
                return;
            }

            // Each run gets a new cancellation source in the base field.
            m_cancellationTokenSource = new CancellationTokenSource();
            m_executor(args);
        }

        public void Evaluate()
        {
            Check.That<Assertion>()
                .WithId("170403133714")
                .IsNotNull(Enabled);
                
            IComputableProperty<bool> computable = Enabled;

            // With no evaluator, Enabled keeps its current value.
            if (computable.Evaluator != null)
            {
                computable.Evaluator.Evaluate();
            }
        }
    }
}
