/*
 * Adapts delegates to ICommand<TCmdId>: the id, an enabled predicate and an execute action are
 * null-checked and stored at construction, and IsEnabled and Execute just invoke them.
 */
using System;
using System.Threading;
using UtilsLite.Diagnostics;
using UtilsLite.Extensions;

namespace BrineNex.Mobile.Presentation
{
    public class RelayCommand<TCmdId> : ICommand<TCmdId>
    {
        #region constructors
        /// <summary>
        /// Without a predicate the command is always enabled.
        /// </summary>
        public RelayCommand(TCmdId cmdId, Action<CancellationToken, object[]> executeFunc) : this(cmdId, executeFunc, () => true)
        {
        }

        public RelayCommand(TCmdId cmdId, Action<CancellationToken, object[]> executeFunc, Func<bool> isEnabledFunc)
        {
            Check.That<PreCondition>()
                .WithId("710201001126").IsNotNull(cmdId)
                .WithId("710201001127").IsNotNull(isEnabledFunc)
                .WithId("710201001128").IsNotNull(executeFunc);

            m_cmdId = cmdId;
            m_isEnabledFunc = isEnabledFunc;
            m_executeFunc = executeFunc;
        }
        #endregion

        #region public methods
        public TCmdId Id
        {
            get { return m_cmdId; }
        }

        public bool IsEnabled()
        {
            return m_isEnabledFunc();
        }

        public virtual void Execute(CancellationToken cancellationToken, params object[] args)
        {
            m_executeFunc(cancellationToken, args);
        }

        public override string ToString()
        {
            // Display text is the id's string passed through SpaceCamelCases.
            return m_cmdId.ToString().SpaceCamelCases();
        }
        #endregion

        #region data members
        /// <summary>
        /// Not readonly, unlike the other fields, so a subclass may swap the enabled rule after
        /// construction.
        /// </summary>
        protected Func<bool> m_isEnabledFunc;
        protected readonly Action<CancellationToken, object[]> m_executeFunc;
        private readonly TCmdId m_cmdId;
        #endregion
    }
}
