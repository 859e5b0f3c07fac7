using UtilsLite.Diagnostics;

namespace UtilsLite
{
    /// <summary>
    /// Base for objects that mark how far their code got, so a report of a failure can tell the line,
    /// and that hand the exceptions they catch to an ExceptionManagerProxy of their own type.
    /// </summary>
    public abstract class DiagnosableObject : IDiagnosableObject
    {
        private ExceptionManagerProxy m_exceptionManager;

        public int LineNo { get; protected set; }

        protected void __line__(int n)
        {
            LineNo = n;
        }

        protected ExceptionManagerProxy ExceptionManager
        {
            get { return m_exceptionManager ?? (m_exceptionManager = new ExceptionManagerProxy(GetType())); }
        }
    }
}
