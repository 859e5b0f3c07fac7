using System;
using System.Collections.Generic;
using System.Threading;

namespace UtilsLite.Wizards
{
    /// <summary>
    /// A wizard step with its model. The model is made and initialised (commands, computed
    /// properties) when the step is made; the wizard is joined later, when the step is entered.
    /// Start clears the state and starts the step, Stop cancels its token.
    /// </summary>
    public abstract class WizStepBase<TModel> : IWizStep where TModel : WizStepModel, new()
    {
        private readonly SettableOnce<Wizard> m_wizard = new SettableOnce<Wizard>();
        private CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();

        protected WizStepBase()
        {
            Model = new TModel();
            _Initialize(Model);
        }

        public TModel Model { get; private set; }

        WizStepModel IWizStep.Model
        {
            get { return Model; }
        }

        public SettableOnce<Wizard> Wizard
        {
            get { return m_wizard; }
        }

        /// <summary>
        /// The step types this step may go to; _GoTo refuses any other.
        /// </summary>
        public IEnumerable<Type> Targets
        {
            get
            {
                var targets = new TargetsBuilder();
                _AddTargets(targets);
                return targets.Types;
            }
        }

        /// <summary>
        /// Cancelled when the step stops (or its worker times out).
        /// </summary>
        public CancellationToken CancellationToken
        {
            get { return m_cancellationTokenSource.Token; }
        }

        public eStopReason StopReason { get; private set; }

        public virtual bool IsFinalStep
        {
            get { return false; }
        }

        public virtual void Start()
        {
            var previous = m_cancellationTokenSource;
            m_cancellationTokenSource = new CancellationTokenSource();
            previous.Cancel();
            StopReason = default(eStopReason);

            _DoClearState();
            _DoStart();
        }

        public virtual void Stop(eStopReason reason)
        {
            StopReason = reason;
            m_cancellationTokenSource.Cancel();
            _DoStop();
        }

        /// <summary>
        /// Cancels the step's token without stopping the step.
        /// </summary>
        protected void _Cancel()
        {
            m_cancellationTokenSource.Cancel();
        }

        public virtual bool IsBackAllowed()
        {
            return true;
        }

        protected WizardContext _Context
        {
            get { return m_wizard.Value?.Context; }
        }

        protected abstract void _Initialize(TModel model);

        protected abstract void _AddTargets(TargetsBuilder targets);

        protected virtual void _DoClearState()
        {
        }

        protected virtual void _DoStart()
        {
        }

        protected virtual void _DoStop()
        {
        }

        protected void _GoTo(IWizStep step)
        {
            m_wizard.Value.GoTo(this, step);
        }

        protected void _Finish()
        {
            m_wizard.Value.Finish(this);
        }

        /// <summary>
        /// The models of the steps passed so far, this one included.
        /// </summary>
        protected IEnumerable<WizStepModel> _Models()
        {
            return m_wizard.Value.Models;
        }

        /// <summary>
        /// Collects the step types a step declares as its targets.
        /// </summary>
        public class TargetsBuilder
        {
            private readonly List<Type> m_types = new List<Type>();

            public IEnumerable<Type> Types
            {
                get { return m_types; }
            }

            public TargetsBuilder Add<TStep>() where TStep : IWizStep
            {
                m_types.Add(typeof(TStep));
                return this;
            }
        }
    }
}
