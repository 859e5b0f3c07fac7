/*
 * Event arguments carrying a value plus a one-way cancel flag: once Cancel is called, Cancelled
 * stays true.
 */
namespace UtilsLite
{
    public class CancelEventArgs<T> : EventArgs<T>
    {
        public CancelEventArgs(T value) : base(value)
        {
        }

        public void Cancel()
        {
            m_cancelled = true;
        }

        public bool Cancelled
        {
            get { return m_cancelled; }
        }

        private bool m_cancelled;
    }
}
