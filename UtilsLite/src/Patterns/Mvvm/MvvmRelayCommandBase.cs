/*
 * Gives relay commands their shared state: the model, the command name, four observables bound to
 * the model, and the token source of the current run. The constructor checks its inputs and stores
 * model and name before naming each observable, since _Init reads both fields. Derived commands
 * replace the token source on each run they accept, while Cancel and CancellationToken only read
 * it.
 */
using System;
using System.Threading;
using UtilsLite.Diagnostics;

namespace UtilsLite.Patterns.Mvvm
{
    /// <summary>
    /// What every relay command has: its name (the model property that holds it), the observables
    /// Enabled, Running, ErrorText and State of the model, and the cancellation of the current run.
    /// A command is enabled until an evaluator says otherwise.
    /// </summary>
    public abstract class MvvmRelayCommandBase<TModel> where TModel : VwModel
    {
        private readonly string m_name;
        private readonly TModel m_model;
        private readonly ObservableProperty<bool> m_enabled = new ObservableProperty<bool>();
        private readonly ObservableProperty<bool> m_running = new ObservableProperty<bool>();
        private readonly ObservableProperty<string> m_errorText = new ObservableProperty<string>();
        private readonly ObservableProperty<eMvvmCmdState> m_state = new ObservableProperty<eMvvmCmdState>();

        /// <summary>
        /// Null until a derived command accepts its first run, then replaced rather than reset on
        /// each later run, so Cancel reaches only the latest run.
        /// </summary>
        protected CancellationTokenSource m_cancellationTokenSource;

        protected MvvmRelayCommandBase(TModel model, string name)
        {
            Check.That<PreCondition>()
                .WithId("170403105501")
                .IsNotNull(model)
                .WithId("170403105502")
                .IsNotNullOrEmpty(name);

            m_model = model;
            m_name = name;
            // Each observable is named after the command, e.g. a command named Save gets
            // Save.Enabled, Save.Running, Save.ErrorText and Save.State.
            _Init(m_enabled, ".Enabled");
            _Init(m_running, ".Running");
            _Init(m_errorText, ".ErrorText");
            _Init(m_state, ".State");
            m_enabled.SetValueWithoutPulse(true);
        }

        private void _Init<T>(ObservableProperty<T> observable, string suffix)
        {
            observable.ViewModel.TryInitialize(m_model);
            observable.Name.TryInitialize(m_name + suffix);
        }

        public TModel Model
        {
            get { return m_model; }
        }

        public string Name
        {
            get { return m_name; }
        }

        public ObservableProperty<bool> Enabled
        {
            get { return m_enabled; }
        }

        public ObservableProperty<bool> Running
        {
            get { return m_running; }
        }

        public ObservableProperty<string> ErrorText
        {
            get { return m_errorText; }
        }

        public ObservableProperty<eMvvmCmdState> State
        {
            get { return m_state; }
        }

        public void Cancel()
        {
            // The field is read once into a local, so the null check and the call see the same
            // source even if a new run replaces the field meanwhile; before any run nothing is
            // cancelled.
            var source = m_cancellationTokenSource;
            if (source != null)
            {
                source.Cancel();
            }
        }

        /// <summary>
        /// The token of the current run; None before the first run.
        /// </summary>
        public CancellationToken CancellationToken()
        {
            var source = m_cancellationTokenSource;
            return source != null ? source.Token : System.Threading.CancellationToken.None;
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
