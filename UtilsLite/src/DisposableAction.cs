using System;

namespace UtilsLite
{
    /// <summary>
    /// Runs an action now and another one on Dispose, for "using" blocks that set and reset a state.
    /// </summary>
    public sealed class DisposableAction : IDisposable
    {
        private Action m_onDispose;

        private DisposableAction(Action onDispose)
        {
            m_onDispose = onDispose;
        }

        public static DisposableAction Create(Action onCreate, Action onDispose)
        {
            if (onCreate != null)
            {
                onCreate();
            }
            return new DisposableAction(onDispose);
        }

        /// <summary>
        /// The dispose action runs once only.
        /// </summary>
        public void Dispose()
        {
            var action = m_onDispose;
            m_onDispose = null;
            if (action != null)
            {
                action();
            }
        }
    }
}
