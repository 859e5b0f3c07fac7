using System;
using System.Collections.Generic;
using System.Linq;
using UtilsLite.Diagnostics;
using UtilsLite.Patterns.Mvvm;

namespace UtilsLite.Wizards
{
    /// <summary>
    /// Runs a chain of steps: starts the first one, moves forward when a step goes to one of its
    /// targets, back on the Back command, and ends on Finish or Abort. The steps passed are kept, so
    /// later steps can read the models of the earlier ones.
    /// </summary>
    public class Wizard : VwModel
    {
        private readonly object m_sync = new object();
        private readonly Func<IWizStep> m_startStepFactory;
        private readonly Func<WizardContext> m_contextFactory;
        private readonly Stack<IWizStep> m_history = new Stack<IWizStep>();
        private IWizStep m_startStep;
        private WizardContext m_context;

        public Wizard(Func<IWizStep> startStepFactory, Func<WizardContext> contextFactory)
        {
            Check.That<PreCondition>().WithId("170407100001").IsNotNull(startStepFactory).WithId("170407100002").IsNotNull(contextFactory);

            m_startStepFactory = startStepFactory;
            m_contextFactory = contextFactory;

            this.Command(x => x.Back)
                .Enabled(x => x._CanGoBack())
                .Execute(x => _GoBack());
        }

        public event EventHandler<EventArgs<eWizDirection>> StepChanged;
        public event EventHandler<EventArgs<IList<WizStepModel>>> Finished;
        public event EventHandler<EventArgs<IWizStep>> Aborted;
        public event EventHandler<EventArgs<IWizStep>> BeforeLeavingStep;

        /// <summary>
        /// Goes back to the step before the current one, when there is one and the current step
        /// allows it.
        /// </summary>
        public IMvvmCommand Back { get; private set; }

        public WizardContext Context
        {
            get { lock (m_sync) { return m_context ?? (m_context = m_contextFactory()); } }
        }

        /// <summary>
        /// The first step, asked from the factory when first needed and again on Restart.
        /// </summary>
        public IWizStep StartStep
        {
            get { lock (m_sync) { return m_startStep ?? (m_startStep = m_startStepFactory()); } }
        }

        public IWizStep CurrentStep { get; private set; }

        public IWizStep CurrentOrStartStep
        {
            get { return CurrentStep ?? StartStep; }
        }

        public bool IsFinished { get; private set; }

        public bool IsAborted { get; private set; }

        /// <summary>
        /// The models of the steps passed so far, the first step first, the current one last.
        /// </summary>
        public IList<WizStepModel> Models
        {
            get
            {
                lock (m_sync)
                {
                    var steps = m_history.Reverse().ToList();
                    if (CurrentStep != null)
                    {
                        steps.Add(CurrentStep);
                    }
                    return steps.Select(x => x.Model).ToList();
                }
            }
        }

        /// <summary>
        /// Starts the first step; does nothing when a step is already on.
        /// </summary>
        public void Start()
        {
            lock (m_sync)
            {
                if (CurrentStep != null || IsFinished || IsAborted)
                {
                    return;
                }
            }
            _Enter(StartStep, eWizDirection.Forward);
        }

        /// <summary>
        /// Leaves <paramref name="from"/> for <paramref name="to"/>, which must be one of the
        /// targets of <paramref name="from"/>. A step that is no longer the current one moves
        /// nothing.
        /// </summary>
        public void GoTo(IWizStep from, IWizStep to)
        {
            Check.That<PreCondition>().WithId("170407100003").IsNotNull(to);
            Check.That<PreCondition>().WithId("170407100004").IsTrue(from.Targets.Contains(to.GetType()),
                "\"" + to.GetType().Name + "\" is not a target of \"" + from.GetType().Name + "\"");

            lock (m_sync)
            {
                if (!ReferenceEquals(CurrentStep, from) || IsAborted)
                {
                    return;
                }
                _Leave(from, eStopReason.Next);
                m_history.Push(from);
            }
            _Enter(to, eWizDirection.Forward);
        }

        /// <summary>
        /// Ends the wizard at <paramref name="from"/>; Finished gets the models of all the steps
        /// passed.
        /// </summary>
        public void Finish(IWizStep from)
        {
            IList<WizStepModel> models;
            lock (m_sync)
            {
                if (!ReferenceEquals(CurrentStep, from) || IsAborted)
                {
                    return;
                }
                models = Models;
                _Leave(from, eStopReason.Next);
                IsFinished = true;
            }
            Finished?.Invoke(this, new EventArgs<IList<WizStepModel>>(models));
        }

        /// <summary>
        /// Stops the current step and ends the wizard; Aborted gets the step it stopped at.
        /// </summary>
        public void Abort()
        {
            IWizStep step;
            lock (m_sync)
            {
                if (IsAborted)
                {
                    return;
                }
                IsAborted = true;
                step = CurrentStep;
                if (step != null)
                {
                    step.Stop(eStopReason.Abort);
                }
            }
            Aborted?.Invoke(this, new EventArgs<IWizStep>(step));
        }

        /// <summary>
        /// Starts over from a new first step, asked again from the factory, with a new context.
        /// </summary>
        public void Restart()
        {
            lock (m_sync)
            {
                if (CurrentStep != null)
                {
                    CurrentStep.Stop(eStopReason.Abort);
                }
                CurrentStep = null;
                m_history.Clear();
                m_context = null;
                m_startStep = null;
                IsFinished = false;
                IsAborted = false;
            }
            _Enter(StartStep, eWizDirection.Forward);
        }

        /// <summary>
        /// Goes back to the first step, dropping the steps passed.
        /// </summary>
        public void Rewind()
        {
            lock (m_sync)
            {
                if (CurrentStep == null || ReferenceEquals(CurrentStep, StartStep))
                {
                    return;
                }
                _Leave(CurrentStep, eStopReason.Back);
                m_history.Clear();
            }
            _Enter(StartStep, eWizDirection.Backward);
        }

        private bool _CanGoBack()
        {
            lock (m_sync)
            {
                return CurrentStep != null && m_history.Count > 0 && !IsAborted && !IsFinished && CurrentStep.IsBackAllowed();
            }
        }

        private void _GoBack()
        {
            IWizStep previous;
            lock (m_sync)
            {
                if (!_CanGoBack())
                {
                    return;
                }
                _Leave(CurrentStep, eStopReason.Back);
                previous = m_history.Pop();
            }
            _Enter(previous, eWizDirection.Backward);
        }

        private void _Leave(IWizStep step, eStopReason reason)
        {
            BeforeLeavingStep?.Invoke(this, new EventArgs<IWizStep>(step));
            step.Stop(reason);
            CurrentStep = null;
        }

        private void _Enter(IWizStep step, eWizDirection direction)
        {
            lock (m_sync)
            {
                step.Wizard.TryInitialize(this);
                CurrentStep = step;
                step.Start();
            }
            StepChanged?.Invoke(this, new EventArgs<eWizDirection>(direction));
        }
    }
}
